// The stand-in engine's host side (not a Unity API): what the Player (the device and renderer) and the tests use to set the folders, register and load scenes, run frames and feed input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Has no Unity counterpart: the Player and tests use it to set paths and language, read the
    /// log, register and load scenes, step frames, feed mouse, touch, key and axis input, fake
    /// focus changes and reset the engine.
    /// </summary>
    public static class EngineHost
    {
        public static string dataPath
        {
            get { return Application.dataPath; }
            set { Application.g_DataPath = value; }
        }

        public static string persistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.g_PersistentDataPath = value; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return Application.g_SystemLanguage; }
            set { Application.g_SystemLanguage = value; }
        }

        public static event Action<LogType, string> OnLog
        {
            add { Debug.OnLog += value; }
            remove { Debug.OnLog -= value; }
        }

        public static IList<string> log { get { return Debug.g_Lines; } }

        public static event Action OnQuit
        {
            add { Application.OnQuit += value; }
            remove { Application.OnQuit -= value; }
        }

        public static event Action<string> OnOpenURL
        {
            add { Application.OnOpenURL += value; }
            remove { Application.OnOpenURL -= value; }
        }

        public static void RegisterScene(string in_Name, params string[] in_Prefabs)
        {
            SceneManager.g_Scenes.RemoveAll(s => s.Key == in_Name);
            SceneManager.g_Scenes.Add(new KeyValuePair<string, string[]>(in_Name, in_Prefabs));
        }

        public static void LoadScene(string in_Name) { SceneManager.Load(in_Name); }

        public static void RunFrame()
        {
            Engine.RunFrame();
            Input.EndFrame();
        }

        public static void RunFrames(int in_Count)
        {
            for (int i = 0; i < in_Count; ++i)
                RunFrame();
        }

        // Runs frames for this much real (unscaled) time.
        public static void RunSeconds(float in_Seconds)
        {
            RunFrames(Mathf.Max(1, Mathf.CeilToInt(in_Seconds / Time.FRAME_SECONDS - 0.001f)));
        }

        public static IEnumerable<GameObject> ActiveObjects() { return Engine.ActiveGameObjects(); }

        // The app losing or regaining focus (another app opened, the user came back).
        public static void SetFocus(bool in_Focus)
        {
            Engine.SendToAll("OnApplicationFocus", in_Focus);
            Engine.SendToAll("OnApplicationPause", !in_Focus);
        }

        public static void SetMouse(Vector2 in_Position, bool in_Pressed)
        {
            Input.g_MousePosition = new Vector3(in_Position.x, in_Position.y, 0f);
            if (in_Pressed && !Input.g_Mouse[0])
                Input.g_MouseDown[0] = true;
            if (!in_Pressed && Input.g_Mouse[0])
                Input.g_MouseUp[0] = true;
            Input.g_Mouse[0] = in_Pressed;
        }

        public static void SetMousePresent(bool in_Present) { Input.g_MousePresent = in_Present; }

        public static void SetTouches(params Touch[] in_Touches)
        {
            Input.g_Touches.Clear();
            Input.g_Touches.AddRange(in_Touches);
        }

        public static void PressKey(KeyCode in_Key)
        {
            Input.g_KeysDown.Add(in_Key);
            Input.g_Keys.Add(in_Key);
        }

        public static void ReleaseKey(KeyCode in_Key)
        {
            Input.g_Keys.Remove(in_Key);
            Input.g_KeysUp.Add(in_Key);
        }

        public static void SetAxis(string in_Axis, float in_Value) { Input.g_Axes[in_Axis] = in_Value; }

        // Forgets all objects, assets, scenes' contents, time and input: a fresh start in the same process (tests).
        public static void Reset()
        {
            Engine.Reset();
            AssetLoader.ClearCache();
            SceneManager.Reset();
            Time.Reset();
            Input.g_Touches.Clear();
            Input.g_Keys.Clear();
            for (int i = 0; i < 3; ++i)
                Input.g_Mouse[i] = false;
            Input.EndFrame();
            EventSystems.EventSystem.HostReset();
            Physics.Reset();
            Debug.g_Lines.Clear();
        }
    }
}
