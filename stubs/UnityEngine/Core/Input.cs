// Stand-in for UnityEngine.Input (Unity can't run here): the mouse, touches, keys and axes as the host (the Player, the device) feeds them, frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, F1 = 282, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        internal static Vector3 g_MousePosition;
        internal static readonly bool[] g_Mouse = new bool[3];
        internal static readonly bool[] g_MouseDown = new bool[3];
        internal static readonly bool[] g_MouseUp = new bool[3];
        internal static readonly HashSet<KeyCode> g_Keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> g_KeysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> g_KeysUp = new HashSet<KeyCode>();
        internal static readonly List<Touch> g_Touches = new List<Touch>();
        internal static readonly Dictionary<string, float> g_Axes = new Dictionary<string, float>();
        internal static bool g_MousePresent = true;

        public static Vector3 mousePosition { get { return g_MousePosition; } }
        public static bool mousePresent { get { return g_MousePresent; } }
        /// <summary>
        /// Always true in this stub, whereas Unity reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return g_Touches.Count; } }
        public static Touch[] touches { get { return g_Touches.ToArray(); } }
        public static bool anyKey { get { return g_Keys.Count > 0 || g_Mouse[0] || g_Mouse[1] || g_Mouse[2]; } }
        public static bool anyKeyDown { get { return g_KeysDown.Count > 0 || g_MouseDown[0] || g_MouseDown[1] || g_MouseDown[2]; } }
        /// <summary>
        /// The x part is always 0 here, but Unity puts horizontal scrolling there.
        /// </summary>
        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, GetAxis("Mouse ScrollWheel")); } }

        public static Touch GetTouch(int index) { return g_Touches[index]; }
        public static bool GetMouseButton(int button) { return g_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return g_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return g_MouseUp[button]; }
        public static bool GetKey(KeyCode key) { return g_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return g_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return g_KeysUp.Contains(key); }
        /// <summary>
        /// Always false here, and the name is ignored. Unity reports the named virtual button and
        /// throws for one that is not defined.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return false; }

        /// <summary>
        /// An axis that is not set gives 0 here, whereas Unity throws an ArgumentException for an
        /// axis missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return g_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        // After each frame the one-frame states (down, up, wheel) end.
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; ++i)
            {
                g_MouseDown[i] = false;
                g_MouseUp[i] = false;
            }
            g_KeysDown.Clear();
            g_KeysUp.Clear();
            g_Axes.Clear();
        }
    }
}
