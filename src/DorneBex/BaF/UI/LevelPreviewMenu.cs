/*
 * Shows one level before it is played: whether it is locked, the player's best result, the rating
 * targets and the honey dew regeneration state. Assigning levelFile rebuilds every label through
 * Initialise. OnEnter does this on its own when another menu has left a level in the static
 * AutoOpenLevelFile. While a regeneration countdown is loaded, OnUpdate refreshes its label every
 * frame. Play closes all menus and loads the level; Back plays the Close animation, and
 * OnCloseAnimationFinished then goes back one menu.
 */
#region Using

using System;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.Utils;
using DorneBex.BaF;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using I2.Loc;

#endregion

namespace DorneBex.BaF.UI
{
    public class LevelPreviewMenu : MenuBaseComponent
    {
        #region Fields

        [SerializeField]
        private RectTransform m_UnlockedContent = null;

        [SerializeField]
        private RectTransform m_LockedContent = null;

        [SerializeField]
        private RectTransform m_HoneyDewRegeneratingContent = null;
        
        [SerializeField]
        private RectTransform m_HoneyDewFullContent = null;

        /// <summary>
        /// All of these receive the same translated title.
        /// </summary>
        [SerializeField]
        private Text[] m_LevelTitleLabels;

        [SerializeField]
        private Text m_HoneyDewCountdownLabel;

        [SerializeField]
        private Text m_HoneyPotsLabel;

        [SerializeField]
        private Text m_PlayTimeLabel;

        [SerializeField]
        private Text m_RequiredStarsLabel;

        [SerializeField]
        private Text m_RequiredHoneyPotsLabel;

        [SerializeField]
        private Text m_RequiredPlayTimeLabel;

        [SerializeField]
        private Text m_SpecialTaskDescriptionLabel;

        [SerializeField]
        private Text m_LevelIndexLabel;

        /// <summary>
        /// Star images in order: honey pots, play time, special task.
        /// </summary>
        [SerializeField]
        private Image[] m_Stars = null;

        /// <summary>
        /// One-shot handoff set by other menus, such as the evaluation menu's continue button, and
        /// cleared once OnEnter uses it.
        /// </summary>
        public static LevelFile AutoOpenLevelFile = null;

        private LevelFile m_LevelFile;
        private LevelCompletionData m_LevelCompletionData;

        /// <summary>
        /// Null until a regenerating level is initialised; OnUpdate reads it only when set.
        /// </summary>
        private SystemTime.Countdown m_Countdown;

        #endregion

        #region Properties

        /// <summary>
        /// Every assignment rebuilds the whole preview through Initialise, even when the same level
        /// is set again.
        /// </summary>
        public LevelFile levelFile
        {
            get { return m_LevelFile; }
            set
            {
                m_LevelFile = value;
                Initialise();
            }
        }

        #endregion

        #region Methods

        public override void OnEnter()
        {
            base.OnEnter();

            // Cleared after use, so a later entry into this menu does not reopen the same level.
            if (AutoOpenLevelFile != null)
            {
                levelFile = AutoOpenLevelFile;
                AutoOpenLevelFile = null;
            }

            // Runs after any Initialise above, so the parent of the honey dew panels is hidden on
            // every entry, whatever Initialise chose for its children.
            m_HoneyDewFullContent.transform.parent.gameObject.SetActive(false);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (m_Countdown != null)
            {
                m_HoneyDewCountdownLabel.text = TimeUtils.GetFormattedCountdownTime(m_Countdown.GetRemainingSeconds(), true);
            }
        }

        /// <summary>
        /// Rebuilds the preview from m_LevelFile. A level is unlocked once the player's total star
        /// count reaches its starsToUnlock. With 12 stars and a requirement of 15, only the locked
        /// content shows, with "15" as the required stars. Unlocked levels show their stored result
        /// and rating targets, plus the honey dew state from index 3 onward.
        /// </summary>
        private void Initialise()
        {
            int starCount = PersistenceManager.GetTotalStarCount();
            
            bool unlocked = starCount >= m_LevelFile.starsToUnlock;

            m_LockedContent.gameObject.SetActive(!unlocked);
            m_UnlockedContent.gameObject.SetActive(unlocked);

            for(int i=0; i<m_LevelTitleLabels.Length; i++)
            {
                m_LevelTitleLabels[i].text = LocalizationManager.GetTermTranslation(m_LevelFile.title);
            }

            // The index from LevelManager is shown one higher, so index 4 appears as "5.".
            m_LevelIndexLabel.text = (LevelManager.Instance.GetLevelIndex(m_LevelFile) + 1).ToString() + ".";

            if (unlocked)
            {
                LevelCompletionData levelCompletionData;
                // The completion data is used only when the level counts as completed below.
                PersistenceManager.GetLevelCompletionData(m_LevelFile.id, out levelCompletionData);

                if (PersistenceManager.IsLevelCompleted(m_LevelFile.id))
                {
                    m_Stars[0].gameObject.SetActive(levelCompletionData.starData.honeyPotStarUnlocked);
                    m_Stars[1].gameObject.SetActive(levelCompletionData.starData.playTimeStarUnlocked);
                    m_Stars[2].gameObject.SetActive(levelCompletionData.starData.specialTaskStarUnlocked);

                    // Shown as remaining over starting honey pots, e.g. "7/10".
                    m_HoneyPotsLabel.text = levelCompletionData.remainigHoneyPots.ToString() + "/" +
                                            m_LevelFile.config.inititialHealthPoints.ToString();
                    m_PlayTimeLabel.text = TimeUtils.GetFormattedTime(levelCompletionData.playTime);
                }
                else
                {
                    // An unlocked level that was never completed has no result, so its stars are
                    // hidden and both values show "---".
                    m_HoneyDewFullContent.gameObject.SetActive(false);
                    m_HoneyDewRegeneratingContent.gameObject.SetActive(false);

                    for (int i = 0; i < m_Stars.Length; i++)
                    {
                        m_Stars[i].gameObject.SetActive(false);
                    }

                    m_HoneyPotsLabel.text = "---";
                    m_PlayTimeLabel.text = "---";
                }

                // The target is the starting count minus the allowed losses: 10 starting pots with
                // 3 allowed losses gives "7/10".
                m_RequiredHoneyPotsLabel.text = (m_LevelFile.config.inititialHealthPoints -
                    m_LevelFile.ratingCriteria.maxLostHoneyPots).ToString() + "/" +
                    m_LevelFile.config.inititialHealthPoints.ToString();
                m_RequiredPlayTimeLabel.text = TimeUtils.GetFormattedTime(m_LevelFile.ratingCriteria.maxPlayTime);

                string translatedSpecialTaskDescription;

                // Falls back to the raw description text when no translation is found for it.
                m_SpecialTaskDescriptionLabel.text =
                    LocalizationManager.TryGetTermTranslation(m_LevelFile.ratingCriteria.specialTaskDescription, 
                                out translatedSpecialTaskDescription) ? translatedSpecialTaskDescription :
                                m_LevelFile.ratingCriteria.specialTaskDescription;

                int levelIndex = LevelManager.Instance.GetLevelIndex(m_LevelFile);

                // Levels with index 0 to 2 never show honey dew content.
                if (levelIndex >= 3)
                {
                    bool regenerating = SystemTime.Countdown.IsLevelCountdownActive(m_LevelFile);

                    m_HoneyDewFullContent.gameObject.SetActive(!regenerating);
                    m_HoneyDewRegeneratingContent.gameObject.SetActive(regenerating);

                    if (regenerating)
                    {
                        // Kept in m_Countdown so that OnUpdate can keep the label ticking.
                        m_Countdown = SystemTime.Countdown.LoadLevelFileCountdown(m_LevelFile);

                        if (m_Countdown != null)
                        {
                            // Written right away so the label does not wait for the next OnUpdate.
                            m_HoneyDewCountdownLabel.text = 
                                TimeUtils.GetFormattedCountdownTime(m_Countdown.GetRemainingSeconds(), true);
                        }
                    }
                }
                else
                {
                    m_HoneyDewFullContent.gameObject.SetActive(false);
                    m_HoneyDewRegeneratingContent.gameObject.SetActive(false);
                }
            }
            else
            {
                m_RequiredStarsLabel.text = m_LevelFile.starsToUnlock.ToString();
            }
        }

        public void OnPlayPressed()
        {
            // Menus are closed before the level load starts.
            MenuManager.Instance().CloseAllMenus();
            LevelManager.Instance.LoadLevel(m_LevelFile);
        }

        public void OnBackPressed()
        {
            try
            {
                // Only starts the close animation; leaving the menu happens in
                // OnCloseAnimationFinished.
                GetComponent<Animator>().SetTrigger("Close");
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
                MenuManager.Instance().GoBack();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        #endregion
    }
}
