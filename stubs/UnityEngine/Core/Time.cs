// Stand-in for UnityEngine.Time (Unity can't run here): each frame advances a fixed 1/30 s of real time, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FRAME_SECONDS = 1f / 30f;
        private static float g_TimeScale = 1f;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get { return inFixedTimeStep ? fixedDeltaTime : unscaledDeltaTime * g_TimeScale; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - g_LevelLoadTime; } }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount { get { return frameCount; } }
        public static int captureFramerate { get; set; }
        public static bool inFixedTimeStep { get; internal set; }
        private static float g_LevelLoadTime;

        public static float timeScale
        {
            get { return g_TimeScale; }
            set
            {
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
            unscaledTime += FRAME_SECONDS;
            realtimeSinceStartup += FRAME_SECONDS;
            time += FRAME_SECONDS * g_TimeScale;
        }

        internal static void AdvanceFixed() { fixedTime += fixedDeltaTime; }

        internal static void LevelLoaded() { g_LevelLoadTime = time; }

        internal static void Reset()
        {
            time = unscaledTime = realtimeSinceStartup = fixedTime = g_LevelLoadTime = 0f;
            frameCount = 0;
            g_TimeScale = 1f;
            unscaledDeltaTime = 0f;
        }
    }
}
