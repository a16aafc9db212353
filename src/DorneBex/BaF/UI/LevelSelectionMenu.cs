/*
 * Builds and animates the level map. On entry it gathers the LevelAnchorData components under this
 * menu and creates one LevelButton per anchor. It then fades the anchors' path images in and moves
 * the buttons in one after another. Back, from the button or the Escape key, stops the running
 * animations and plays them in reverse: paths fade out, buttons move out last to first, then the
 * main menu opens. Paths at anchor index above 10 stay at half opacity while the level package is
 * locked.
 */
#region Using

using System;
using UnityEngine;
using DorneBex.Utils;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;

#endregion

namespace DorneBex.BaF.UI
{
    public class LevelSelectionMenu : MenuBaseComponent
    {
        #region Fields

        [SerializeField]
        private LevelButton m_LevelButtonPrefab = null;

        [SerializeField]
        private Text m_StarCountLabel = null;

        /// <summary>
        /// Parallel arrays: button i sits on anchor i and shows that anchor's level.
        /// </summary>
        private LevelAnchorData[] m_LevelButtonAnchors;
        private LevelButton[] m_LevelButtons;

        private bool m_Exiting;
        /// <summary>
        /// Set on Back so that repeated presses cannot restart the move-out; cleared on each entry.
        /// </summary>
        private bool m_MovingOut;

        #endregion

        #region Methods

        public override void OnEnter()
        {
            base.OnEnter();
            m_MovingOut = false;

            // The order of the anchors in the hierarchy fixes the index each one gets below.
            m_LevelButtonAnchors = GetComponentsInChildren<LevelAnchorData>();
            CreateButtons();
            
            StartCoroutine(AnimateMoveIn());

            m_StarCountLabel.text = PersistenceManager.GetTotalStarCount().ToString();

            if (PersistenceManager.IsNewTechnologyAvailable())
            {
                // Cancelled by CancelInvoke in OnBackPressed if the player leaves within the two
                // seconds.
                Invoke("ShowResearchHint", 2.0f);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
            {
                OnBackPressed();
            }
        }

        /// <summary>
        /// After a 0.2 s head start for the path fade, the buttons are activated and moved in one
        /// per frame, in anchor order.
        /// </summary>
        private IEnumerator AnimateMoveIn()
        {
            m_Exiting = true;

            StartCoroutine(AnimatePathFadeIn());

            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.2f));
            
            for(int i=0; i<m_LevelButtons.Length; i++)
            {
                m_LevelButtons[i].gameObject.SetActive(true);
                m_LevelButtons[i].MoveIn();

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Buttons leave from last to first, 0.02 s apart. The final 0.4 s wait lets the last moves
        /// play before the main menu opens.
        /// </summary>
        private IEnumerator AnimateMoveOut()
        {
            m_Exiting = true;

            StartCoroutine(AnimatePathFadeOut());

            for (int i = m_LevelButtons.Length - 1; i >=0; i--)
            {
                m_LevelButtons[i].MoveOut();
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.02f));
            }

            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.4f));
            MenuManager.Instance().OpenMenu(MenuID.MainMenu);
        }

        /// <summary>
        /// Alpha follows elapsed time over duration, e.g. 0.35 s of 0.7 gives 0.5. The last pass
        /// through the loop ends past the duration, so it sets full alpha. Time.unscaledDeltaTime
        /// keeps the fade moving even when the time scale is zero.
        /// </summary>
        private IEnumerator AnimatePathFadeIn()
        {
            float duration = 0.7f;
            float elapsedTime = 0;

            while (elapsedTime <= duration)
            {
                elapsedTime += Time.unscaledDeltaTime;

                for (int i = 0; i < m_LevelButtonAnchors.Length; i++)
                {
                    if (m_LevelButtonAnchors[i] != null && m_LevelButtonAnchors[i].pathImage != null)
                    {
                        Color c = m_LevelButtonAnchors[i].pathImage.color;
                        c.a = Mathf.Clamp01(elapsedTime / duration);

                        // With the package locked, indexes 11 and up are capped at half opacity.
                        if (!PersistenceManager.IsLevelPackageUnlocked() && i > 10)
                        {
                            c.a = Mathf.Min(c.a, 0.5f);
                        }

                        m_LevelButtonAnchors[i].pathImage.color = c;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            m_Exiting = false;
        }
        
        /// <summary>
        /// Mirror of the fade-in over 0.5 s, ending at alpha 0; the cap still applies to locked
        /// paths.
        /// </summary>
        private IEnumerator AnimatePathFadeOut()
        {
            float duration = 0.5f;
            float elapsedTime = 0;

            while (elapsedTime <= duration)
            {
                elapsedTime += Time.unscaledDeltaTime;

                for (int i = 0; i < m_LevelButtonAnchors.Length; i++)
                {
                    if (m_LevelButtonAnchors[i] != null && m_LevelButtonAnchors[i].pathImage != null)
                    {
                        Color c = m_LevelButtonAnchors[i].pathImage.color;
                        c.a = 1.0f - Mathf.Clamp01(elapsedTime / duration);

                        if (!PersistenceManager.IsLevelPackageUnlocked() && i > 10)
                        {
                            c.a = Mathf.Min(c.a, 0.5f);
                        }

                        m_LevelButtonAnchors[i].pathImage.color = c;
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        }
        
        /// <summary>
        /// Builds a fresh button array on each call, one entry per anchor.
        /// </summary>
        private void CreateButtons()
        {
            m_LevelButtons = new LevelButton[m_LevelButtonAnchors.Length];

            for (int i = 0; i < m_LevelButtonAnchors.Length; i++)
            {
                m_LevelButtons[i] = CreateButton(i);
            }
        }

        /// <summary>
        /// Places an inactive button at the anchor's origin with unit scale and gives it the
        /// anchor's level and path image. An index outside the anchors gives null.
        /// </summary>
        private LevelButton CreateButton(int in_LevelIndex)
        {
            if (in_LevelIndex >= 0 && in_LevelIndex < m_LevelButtonAnchors.Length)
            {
                LevelFile levelFile = m_LevelButtonAnchors[in_LevelIndex].levelFile;

                LevelButton instanceButton = Instantiate<LevelButton>(m_LevelButtonPrefab);
                
                instanceButton.gameObject.SetActive(false);
                instanceButton.transform.SetParent(m_LevelButtonAnchors[in_LevelIndex].buttonAnchor);
                instanceButton.transform.localPosition = Vector3.zero;
                instanceButton.transform.localScale = Vector3.one;

                instanceButton.Initialise(levelFile, m_LevelButtonAnchors[in_LevelIndex].pathImage);
                return instanceButton;
            }

            return null;
        }

        private void ShowResearchHint()
        {
            MenuManager.Instance().OpenMenu(MenuID.NewResearchHint);
        }

        public void OnBackPressed()
        {
            if (m_MovingOut)
            {
                return;
            }

            CancelInvoke();

            try
            {
                GetComponent<Animator>().SetTrigger("Close");

                // A move-in still running is ended, so the move-out also runs during it.
                m_MovingOut = true;
                // This also stops the path fade-in, which would otherwise keep raising alpha while
                // the fade-out lowers it.
                StopAllCoroutines();
                StartCoroutine(AnimateMoveOut());
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        public void OnCloseAnimationFinished()
        {
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        #endregion
    }
}
