/*
 * Keeps a small animated task list for the player, with one reusable current entry whose text,
 * check mark and image change as tasks are shown and completed. New entries are queued, and Update
 * inserts them one at a time, waiting for each one-second insert step before the next. Hide only
 * triggers the animation; m_IsVisible is cleared by the OnHideAnimationEnded animation event.
 * HideAndShowNewTask waits on that event before showing new content. Level and pause events hide
 * the list, re-show it or change its canvas order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// This controller build a small list of tasks that are to be done by the player.
    /// On a list new entries can be added, and the currently visible list entry can changed its text.
    /// </summary>
    public class PlayerTaskOverviewController : MonoBehaviour
    {

        [SerializeField]
        PlayerTaskEntryImageController  m_LinePrefab;

        [SerializeField]
        private RectTransform           m_ContentRoot;


        /// <summary>
        /// The first instance to wake becomes the shared one; OnDestroy clears it only if it is
        /// still this object.
        /// </summary>
        static private PlayerTaskOverviewController g_Instance = null;
        static public PlayerTaskOverviewController Instance 
        {
            get 
            {
                return g_Instance;
            }
        }
        Animator m_Animator;

        private List<PlayerTaskEntryController> m_Tasks = new List<PlayerTaskEntryController>();
        private Queue<PlayerTaskEntryController> m_TaskQueue = new Queue<PlayerTaskEntryController>();
        /// <summary>
        /// True while an insert step runs; Update starts no new insert until it clears.
        /// </summary>
        private bool m_AddAnimationActive;

        private PlayerTaskEntryImageController m_CurrentTask = null;

        /// <summary>
        /// Set by Show and cleared only by the hide animation's end event, not by Hide itself.
        /// </summary>
        private bool m_IsVisible;

        private Canvas m_Canvas;

        #region Unity Interface


        private void Awake()
        {
            if(g_Instance == null)
            {
               g_Instance = this;
            }
        }

        // Use this for initialization
        private void OnEnable()
        {
            m_Animator  = GetComponent<Animator>();
            m_Canvas    = GetComponent<Canvas>();
            // The current entry is created once and reused; later enables keep it.
            if(m_CurrentTask == null)
            {
                m_CurrentTask = AddTask(string.Empty);
            }

            // Re-triggers Show after a re-enable if the list was visible before.
            if(m_Animator != null && m_IsVisible)
            {
                m_Animator.SetTrigger("Show");
            }

            Level.OnLevelCompleted -= HandleLevelEnded;
            Level.OnLevelCompleted += HandleLevelEnded;
            Level.OnLevelContinuedAfterDefeat -= HandleLevelContinued;
            Level.OnLevelContinuedAfterDefeat += HandleLevelContinued;
            Level.OnLevelFailed -= HandleLevelEnded;
            Level.OnLevelFailed += HandleLevelEnded;

            PauseManager.OnPauseStateChanged -= HandlePauseStateChanged;
            PauseManager.OnPauseStateChanged += HandlePauseStateChanged;
        }

        private void OnDisable()
        {
            Level.OnLevelCompleted -= HandleLevelEnded;
            Level.OnLevelFailed -= HandleLevelEnded;
            Level.OnLevelContinuedAfterDefeat -= HandleLevelContinued;
            PauseManager.OnPauseStateChanged -= HandlePauseStateChanged;
        }

        // Update is called once per frame
        void Update()
        {
            if(!m_AddAnimationActive && m_TaskQueue.Count > 0)
            {
                StartCoroutine(AnimateInsertTask(m_TaskQueue.Dequeue()));
            }
        }

        private void OnDestroy()
        {
            if(g_Instance == this)
            {
                g_Instance = null;
            }
        }

        #endregion

        #region Public Methods

        // Shows the Task List
        public void Show(string in_Text = "", bool in_ShowWithoutChange = false)
        {
            // Relies on OnEnable having run, since m_Animator is set there.
            if(!m_IsVisible)
            {
                m_Animator.SetTrigger("Show");
                // in_ShowWithoutChange keeps the current entry as it was; HandleLevelContinued
                // uses this to bring back an unfinished task.
                if(!in_ShowWithoutChange)
                {
                    m_CurrentTask.text = in_Text;
                    m_CurrentTask.completed = false;
                    m_CurrentTask.image = null;
                }
                m_IsVisible = true;
            }
            else
            {
                // Already visible: hide first, then show the new text once the hide animation
                // reports completion.
                StartCoroutine(HideAndShowNewTask(in_Text));
            }
        }

        public void Show(string in_Text, Sprite in_Sprite)
        {
            if(!m_IsVisible)
            {
                // Show(text) clears the image, so the sprite has to be set after it.
                Show(in_Text);
                m_CurrentTask.image = in_Sprite;
            }
            else
            {
                StartCoroutine(HideAndShowNewTask(in_Text, in_Sprite));
            }
        }


        // Replaces the text of the current task
        public void ReplaceText(string in_Text)
        {
            if(m_CurrentTask != null)
            {
                m_CurrentTask.text = in_Text;
            }
        }

        // Marks the task in the task list as done and optionally hides the list after some seconds
        public void MarkTaskAsDone(float in_HideAfterSeconds = -1)
        {
            // Only entries with text can be completed; the empty entry created in OnEnable cannot.
            if(!string.IsNullOrEmpty(m_CurrentTask.text))
            {
                m_CurrentTask.completed = true;
                if(in_HideAfterSeconds > 0.0f)
                {
                    // Hide is invoked by name, so renaming it breaks the delayed hide. The default
                    // of -1 skips it.
                    Invoke("Hide", in_HideAfterSeconds);
                }
            }
        }

        public void Hide()
        {
            m_Animator.SetTrigger("Hide");
        }

        #endregion

        #region Private Methods

        private PlayerTaskEntryImageController AddTask(string in_Text)
        {
            PlayerTaskEntryImageController line = Instantiate(m_LinePrefab);
            RectTransform lineTransform = line.GetComponent<RectTransform>();
            lineTransform.SetParent(m_ContentRoot);
            lineTransform.localScale = Vector3.one;
            lineTransform.localPosition = Vector3.zero;
            line.text = in_Text;
            line.image = null;
            line.gameObject.SetActive(false);

            m_TaskQueue.Enqueue(line);

            return line;
        }

        private IEnumerator HideAndShowNewTask(string in_Text)
        {
            Hide();

            while(m_IsVisible)
            {
                yield return new WaitForEndOfFrame();
            }

            Show(in_Text);
        }

        private IEnumerator HideAndShowNewTask(string in_Text, Sprite in_Sprite)
        {
            Hide();

            while(m_IsVisible)
            {
                yield return new WaitForEndOfFrame();
            }

            Show(in_Text, in_Sprite);
        }

        private IEnumerator AnimateInsertTask(PlayerTaskEntryController in_Task)
        {
            m_AddAnimationActive = true;
            // Example: with 40-unit entries, the third insert goes at y = -80 and the content root
            // grows to 120.
            float entryHeight = m_LinePrefab.GetComponent<RectTransform>().rect.height;
            m_Tasks.Insert(0, in_Task);
            in_Task.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, -entryHeight * (m_Tasks.Count - 1), 0.0f);
            in_Task.gameObject.SetActive(true);
            in_Task.Show();
            m_ContentRoot.sizeDelta = new Vector2(m_ContentRoot.sizeDelta.x, entryHeight * m_Tasks.Count);

            // Fixed one-second gap before the next queued entry may be inserted.
            yield return new WaitForSeconds(1.0f);

            m_AddAnimationActive = false;
        }

        #endregion

        #region Animation Event Methods

        public void OnHideAnimationEnded()
        {
            try
            {
                // Clearing this lets waiting HideAndShowNewTask coroutines continue to their new
                // Show.
                m_IsVisible = false;
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }

        #endregion

        #region Event Handlers

        private void HandleLevelEnded()
        {
            try
            {
                Hide();
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }

        private void HandleLevelContinued()
        {
            // After continuing from a defeat, an unfinished task comes back unchanged.
            if(m_CurrentTask != null && !m_CurrentTask.completed)
            {
                Show(string.Empty, true);
            }
        }

        private void HandlePauseStateChanged(PauseManager.PauseType in_NewState, bool in_Value)
        {
            // While one of these pauses is active, the canvas drops to order 7, behind canvases
            // with a higher order. It returns to 70 when the pause ends.
            if(in_NewState == PauseManager.PauseType.GamePaused || in_NewState == PauseManager.PauseType.CharacterDialog)
            {
                // 70 is the value of sorting layer "UI" - only exists within the editor ; Faking Sorting layers higher than the Player tutorial UI
                m_Canvas.sortingOrder = in_Value ? 7 : 70;
            }
        }

        #endregion
    }
}
