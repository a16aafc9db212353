// Stand-in for UnityEngine.SceneManagement (Unity can't run here): a scene is the list of prefabs the host registered under its name; loading destroys what DontDestroyOnLoad doesn't keep, builds the new scene and sends OnLevelWasLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }
        public string path { get { return "Scenes/" + m_Name; } }
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, string[]>> g_Scenes = new List<KeyValuePair<string, string[]>>();
        private static Scene g_Active;
        private static string g_PendingLoad;
        private static AsyncOperation g_PendingAsync;

        /// <summary>
        /// Always 1 in this stub, unlike Unity, where it counts every loaded scene and can exceed 1
        /// after additive loads.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return g_Scenes.Count; } }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return g_Active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored in this stub: an Additive load still clears the current scene. Unity
        /// keeps the loaded scenes with Additive.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { g_PendingLoad = Check(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(g_Scenes[sceneBuildIndex].Key); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_Scene = Check(sceneName);
            g_PendingAsync = op;
            return op;
        }

        private static string Check(string in_Name)
        {
            // An unregistered name throws here. Unity logs an error instead, and its
            // LoadSceneAsync then returns null.
            if (IndexOf(in_Name) < 0)
                throw new ArgumentException("Scene '" + in_Name + "' couldn't be loaded because it has not been added to the build settings");
            return in_Name;
        }

        private static int IndexOf(string in_Name) { return g_Scenes.FindIndex(s => s.Key == in_Name); }

        // End of frame: an asynchronous load reaches 0.9 over a frame, then waits for allowSceneActivation.
        internal static void ProcessPendingLoad()
        {
            if (g_PendingLoad != null)
            {
                string name = g_PendingLoad;
                g_PendingLoad = null;
                Load(name);
            }
            AsyncOperation op = g_PendingAsync;
            if (op != null)
            {
                op.m_Progress = 0.9f;
                if (op.allowSceneActivation && op.m_FramesWaited++ > 0)
                {
                    g_PendingAsync = null;
                    Load(op.m_Scene);
                    op.Complete();
                }
            }
        }

        internal static void Load(string in_Name)
        {
            Engine.ClearScene();
            int index = IndexOf(in_Name);
            g_Active = new Scene { m_Name = in_Name, m_BuildIndex = index };
            foreach (string prefabPath in g_Scenes[index].Value)
            {
                GameObject prefab = Resources.Load<GameObject>(prefabPath);
                if (prefab == null)
                    throw new ArgumentException("Scene " + in_Name + ": missing prefab " + prefabPath);
                // Scene objects carry their own names when they wake (DontDestroyOnLoad finds its twin by name).
                bool active = prefab.activeSelf;
                prefab.m_ActiveSelf = false;
                GameObject instance = Object.Instantiate(prefab);
                prefab.m_ActiveSelf = active;
                instance.name = prefab.name;
                instance.SetActive(active);
            }
            Time.LevelLoaded();
            Engine.SendToAll("OnLevelWasLoaded", index);
            if (sceneLoaded != null)
                sceneLoaded(g_Active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            g_Active = default(Scene);
            g_PendingLoad = null;
            g_PendingAsync = null;
        }
    }
}
