// Stand-in for UnityEngine.Application, Screen, SystemLanguage and RuntimePlatform (Unity can't run here): the save folder, the data folder and the host's answers for quitting and opening URLs.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32 }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class Application
    {
        internal static string g_PersistentDataPath;
        internal static string g_DataPath;
        internal static SystemLanguage g_SystemLanguage = SystemLanguage.English;

        // The host's hooks: what quitting and opening a URL do on this device.
        internal static event Action OnQuit;
        internal static event Action<string> OnOpenURL;

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Always LinuxPlayer here, whatever the host is; Unity reports the platform the player
        /// really runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// Unity reports the operating system's language; this stub returns g_SystemLanguage, which
        /// is English unless set internally.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return g_SystemLanguage; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get { return "1.0"; } }
        public static string productName { get { return "Player"; } }
        public static string companyName { get { return ""; } }
        public static string unityVersion { get { return "5.6.0"; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        /// <summary>
        /// Unity's internetReachability is a NetworkReachability value; this stub makes it a bool
        /// that is always false.
        /// </summary>
        public static bool internetReachability { get { return false; } }

        /// <summary>
        /// Unity builds a per-platform folder from the company and product names; this stub uses a
        /// fixed folder in the user's home directory instead.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (g_PersistentDataPath == null)
                    g_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bee-hive-player");
                Directory.CreateDirectory(g_PersistentDataPath);
                return g_PersistentDataPath;
            }
        }

        public static string dataPath
        {
            get
            {
                if (g_DataPath == null)
                    g_DataPath = FindDataPath();
                return g_DataPath;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        // The data lies in the checkout's Assets folder, found upwards from the program.
        private static string FindDataPath()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "Assets");
                    if (Directory.Exists(Path.Combine(candidate, "Resources")))
                        return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            if (OnQuit != null)
                OnQuit();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
            if (OnOpenURL != null)
                OnOpenURL(url);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static float dpi { get { return 96f; } }
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        /// <summary>
        /// Does nothing in this stub, whereas Unity replaces the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
