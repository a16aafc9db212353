// Stand-in for UnityEngine.Debug (Unity can't run here): log lines go to the host's log (stdout in the Player), drawing calls keep no output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Log calls add a line to the host's list and raise its event; here DrawLine, DrawRay and
    /// Break do nothing, unlike Unity, which draws lines in the Scene view and pauses the Editor.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Always true here, whereas in Unity it is true only in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        // The host's view of the log: each line as it is written.
        internal static event Action<LogType, string> OnLog;
        internal static readonly List<string> g_Lines = new List<string>();

        private static void Write(LogType in_Type, object in_Message)
        {
            string text = in_Message == null ? "Null" : in_Message.ToString();
            string line = in_Type == LogType.Log ? text : in_Type + ": " + text;
            g_Lines.Add(line);
            if (OnLog != null)
                OnLog(in_Type, line);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message); }

        public static void Assert(bool condition)
        {
            if (!condition)
                Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                Write(LogType.Assert, message);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
