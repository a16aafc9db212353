/*
 * Loads levels by switching scenes behind a loading screen. LoadLevel starts an async load of the
 * "main" scene with activation held back and opens the loading menu. Update then waits until the
 * load reports 0.9 progress, where Unity pauses a load that may not activate, and until at least
 * m_MinLoadingTime unscaled seconds have passed, before fading the screen out. When the fade
 * completes, menus close, a loading hint is shown and the scene is activated two frames later.
 * AutoLoadLevel stores a level in static fields so that the next time the "menu" scene loads, it
 * is loaded after a short delay. GetLevelIndex numbers a level by its depth in the successor graph
 * from m_StartLevel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DorneBex.Utils;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.Game
{
    public class LevelManager : Singleton<LevelManager>
    {
        [SerializeField]
        LevelFile m_StartLevel;

        [SerializeField]
        LevelFile[] m_Levels;

        /// <summary>
        /// Lower bound in unscaled seconds; a fast load still keeps the loading screen up this
        /// long.
        /// </summary>
        [SerializeField]
        private float m_MinLoadingTime = 3.0f;

        /// <summary>
        /// Non-null only between LoadLevelRoutine and DelayedSceneActivation; Update and
        /// loadingProgress both key off it.
        /// </summary>
        private AsyncOperation m_AsyncLoadingOperation;
        private float m_ElapsedLoadingTime;

        /// <summary>
        /// Static so it survives the scene change; levelToLoad exposes it to the loaded scene.
        /// </summary>
        private static LevelFile g_LevelToLoad;
        private static bool g_AutoLoadLevel = false;

        /// <summary>
        /// Stops Update from starting the fade again on every frame after the first start.
        /// </summary>
        private bool m_FadeStarted = false;

        //--------------------------------------------------------------------------------------------
        // Update 
        //--------------------------------------------------------------------------------------------
        void Update()
        {
            // Accumulates unscaled time, so the minimum wait holds even when Time.timeScale is 0.
            if (m_AsyncLoadingOperation != null && m_FadeStarted == false)
            {
                m_ElapsedLoadingTime += Time.unscaledDeltaTime;
                // With allowSceneActivation false, progress stops at 0.9, so isDone alone would
                // never become true here.
                if (m_AsyncLoadingOperation.isDone == true || m_AsyncLoadingOperation.progress >= 0.9f)
                {
                    if (m_ElapsedLoadingTime >= m_MinLoadingTime)
                    {
                        ScreenFader.FadeOut();
                        // Removing the handler before adding it keeps it registered at most once.
                        ScreenFader.OnFadeComplete -= HandleScreenFadeComplete;
                        ScreenFader.OnFadeComplete += HandleScreenFadeComplete;
                        m_FadeStarted = true;
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        // OnDestory 
        //--------------------------------------------------------------------------------------------
        void OnDestroy()
        {
            // Clears the singleton reference, after which loadingProgress reports 1.0.
            g_Instance = null;
        }

        //--------------------------------------------------------------------------------------------
        // OnLevelWasLoaded 
        //--------------------------------------------------------------------------------------------
        void OnLevelWasLoaded(int in_Level)
        {
            try
            {
                // The try covers only starting the coroutine; code after the coroutine's first
                // yield runs outside it.
                StartCoroutine(LevelWasLoadedRoutine());
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        //--------------------------------------------------------------------------------------------
        // LevelWasLoadedRoutine 
        //--------------------------------------------------------------------------------------------
        IEnumerator LevelWasLoadedRoutine()
        {
            yield return new WaitForEndOfFrame(); // correct MenuManager does not return errors for non-existent canvas
            
            // The flag is cleared before loading, so later returns to the menu scene do not load
            // the level again.
            if (SceneManager.GetActiveScene().name == "menu" && g_AutoLoadLevel == true)
            {
                g_AutoLoadLevel = false;
                StartCoroutine(LoadLevelDelayed());
            }
        }

        //--------------------------------------------------------------------------------------------
        // LoadLevelDelayed 
        //--------------------------------------------------------------------------------------------
        IEnumerator LoadLevelDelayed()
        {
            // Loads whatever g_LevelToLoad holds when the 0.25 s wait ends.
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.25f));
            LoadLevel(g_LevelToLoad);
        }

        //--------------------------------------------------------------------------------------------
        // AutoLoadLevel 
        //--------------------------------------------------------------------------------------------
        public void AutoLoadLevel(LevelFile in_LevelFile)
        {
            // Only records the request; nothing loads until a "menu" scene finishes loading and
            // LevelWasLoadedRoutine sees the flag.
            g_AutoLoadLevel = true;
            g_LevelToLoad = in_LevelFile;
        }

        /// <summary>
        /// Loads the level described by a LevelFile.
        /// </summary>
        /// <param name="in_LevelFile">The level to load.</param>
        /// <param name="in_LoadMenuScene">Whether the menu scene is loaded first.</param>
        public void LoadLevel(LevelFile in_LevelFile, bool in_LoadMenuScene = false)

        {
            StartCoroutine(LoadLevelRoutine(in_LevelFile, in_LoadMenuScene));
        }

        private IEnumerator LoadLevelRoutine(LevelFile in_LevelFile, bool in_LoadMenuScene)
        {
            // A null level makes the whole routine do nothing.
            if (in_LevelFile != null)
            {
                if(in_LoadMenuScene == true)
                {
                    // Loads the menu scene synchronously, then waits to the end of the frame
                    // before starting the main scene load.
                    SceneManager.LoadScene("menu");
                    yield return new WaitForEndOfFrame();
                }

                g_LevelToLoad = in_LevelFile;
                m_AsyncLoadingOperation = SceneManager.LoadSceneAsync("main");
                // Holds the scene at 0.9 progress until DelayedSceneActivation releases it.
                m_AsyncLoadingOperation.allowSceneActivation = false;
                MenuManager.Instance().OpenMenu(MenuID.LoadingScreen);
                // Re-arms Update so that it watches this new load.
                m_FadeStarted = false;
            }
        }

        //--------------------------------------------------------------------------------------------
        // DelayedSceneActivation 
        //--------------------------------------------------------------------------------------------
        IEnumerator DelayedSceneActivation()
        {
            // Activation is deferred two frames after the fade completes.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            m_AsyncLoadingOperation.allowSceneActivation = true;
            // Clearing the operation stops Update's polling and makes loadingProgress return 1.0.
            m_AsyncLoadingOperation = null;
        }

        //--------------------------------------------------------------------------------------------
        // GetLevelIndex 
        //--------------------------------------------------------------------------------------------
        public int GetLevelIndex(LevelFile in_LevelFile)
        {
            // Returns the depth from the start level along the first matching path, or -1 if the
            // level is unreachable or null. Example: start has successor A, and A has successor B,
            // so B gives 2.
            return GetLevelIndexRecursively(in_LevelFile, m_StartLevel, 0);
        }

        //--------------------------------------------------------------------------------------------
        // GetLevelData 
        //--------------------------------------------------------------------------------------------
        public LevelFile GetLevelData(string in_LevelName)
        {
            // Linear search matching on id; returns null when no entry matches.
            for (int i = 0; i < m_Levels.Length; i++)
            {
                if (m_Levels[i].id == in_LevelName)
                {
                    return m_Levels[i];
                }
            }
            return null;
        }

        //--------------------------------------------------------------------------------------------
        // GetLevelIndexRecursively 
        //--------------------------------------------------------------------------------------------
        int GetLevelIndexRecursively(LevelFile in_LevelFile, LevelFile in_CurrentLevelFile, int in_CurrentIndex)
        {
            // A null target or a dead end returns -1, which means "not found on this branch".
            if (in_LevelFile == null || in_CurrentLevelFile == null)
            {
                return -1;
            }

            // Levels match by id string, not by object reference.
            if (in_CurrentLevelFile.id != in_LevelFile.id)
            {
                if (in_CurrentLevelFile.successors.Length > 0)
                {
                    for (int i = 0; i < in_CurrentLevelFile.successors.Length; i++)
                    {
                        // Successors are tried in array order, and the first branch that finds the
                        // level wins, so a level reachable by several paths gets the depth of the
                        // first path tried.
                        int index = GetLevelIndexRecursively(in_LevelFile, in_CurrentLevelFile.successors[i], in_CurrentIndex + 1);
                        if (index != -1)
                        {
                            return index;
                        }
                    }
                }
                return -1;
            }
            return in_CurrentIndex;
        }

        //--------------------------------------------------------------------------------------------
        // HandleScreenFadeComplete 
        //--------------------------------------------------------------------------------------------
        private void HandleScreenFadeComplete()
        {
            try
            {
                // Unsubscribes first, so later fades elsewhere do not re-trigger scene activation.
                ScreenFader.OnFadeComplete -= HandleScreenFadeComplete;
                MenuManager.Instance().CloseAllMenus();
                GameObject hintGO = GameObject.FindGameObjectWithTag("LevelLoadingHint");
                if (hintGO != null)
                {
                    hintGO.GetComponent<UnityEngine.UI.Text>().enabled = true;
                }
                else
                {
                    Debug.Log("hintGO not found");
                }
                StartCoroutine(DelayedSceneActivation());
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        //--------------------------------------------------------------------------------------------
        // Getter & Setter 
        //--------------------------------------------------------------------------------------------
        public static float loadingProgress
        {
            get
            {
                // Reads the instance's operation through the static singleton field. While
                // loading, the value is Unity's progress, which stays at 0.9 or below until
                // activation; otherwise it is 1.0.
                if (Singleton<LevelManager>.g_Instance != null && Singleton<LevelManager>.g_Instance.m_AsyncLoadingOperation != null)
                {
                    return Singleton<LevelManager>.g_Instance.m_AsyncLoadingOperation.progress;
                }
                return 1.0f;
            }
        }

        public static LevelFile levelToLoad
        {
            get
            {
                return g_LevelToLoad;
            }
        }

        public LevelFile startLevel
        {
            get
            {
                return m_StartLevel;
            }
        }

        public LevelFile[] levels
        {
            get
            {
                return m_Levels;
            }
        }
    }
}
