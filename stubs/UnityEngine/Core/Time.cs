// Stand-in for UnityEngine.Time (Unity can't run here): each frame advances a fixed 1/30 s of real time, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FRAME_SECONDS = 1f / 30f;
        private static float g_TimeScale = 1f;

        // Unity keeps its clocks in double and hands them out as float: a frame's 1/30 s adds up exactly however long the game has run.
        internal static double g_Time, g_UnscaledTime;
        public static float time { get { return (float)g_Time; } }
        public static float unscaledTime { get { return (float)g_UnscaledTime; } }
        public static float deltaTime { get { return inFixedTimeStep ? fixedDeltaTime : unscaledDeltaTime * g_TimeScale; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This is plain deltaTime in this stub, with no smoothing over recent frames as in Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float realtimeSinceStartup { get { return (float)g_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(g_Time - g_LevelLoadTime); } }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount { get { return frameCount; } }
        /// <summary>
        /// Stored but ignored: frames always advance 1/30 s, whereas Unity derives deltaTime from a
        /// nonzero captureFramerate.
        /// </summary>
        public static int captureFramerate { get; set; }
        public static bool inFixedTimeStep { get; internal set; }
        private static double g_LevelLoadTime;

        public static float timeScale
        {
            get { return g_TimeScale; }
            set
            {
                // Only negative values are rejected here; Unity also rejects values above 100, as
                // the message says.
                if (value < 0f)
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                g_TimeScale = value;
            }
        }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FRAME_SECONDS;
            g_UnscaledTime += FRAME_SECONDS;
            g_Time += FRAME_SECONDS * g_TimeScale;
        }

        internal static void AdvanceFixed() { fixedTime += fixedDeltaTime; }

        internal static void LevelLoaded() { g_LevelLoadTime = g_Time; }

        internal static void Reset()
        {
            g_Time = g_UnscaledTime = g_LevelLoadTime = 0.0;
            fixedTime = 0f;
            frameCount = 0;
            g_TimeScale = 1f;
            unscaledDeltaTime = 0f;
        }
    }
}
