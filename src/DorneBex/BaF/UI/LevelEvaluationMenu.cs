/*
 * Shows the end-of-level result screen and sends the player on to the next screen. OnEnter stops
 * all sounds and turns on a non-exclusive menu pause, which OnExit turns off again. It then picks
 * the intro, victory or defeat panel from the running Level's state, and on defeat decides which
 * second-chance options stay visible. The button handlers spend honey dew to continue the level,
 * restart it, or open the next level's preview or the level-pack purchase menu. They can also
 * return to level selection, after an optional honey dew animation.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using DorneBex.Utils;
using DorneBex.BaF;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;
using DorneBex.BaF.UnityServices;
using I2.Loc;

#endregion

namespace DorneBex.BaF.UI
{
    public class LevelEvaluationMenu : MenuBaseComponent
    {
        #region Fields

        /// <summary>
        /// Menu opened by OnCloseAnimationFinished.
        /// </summary>
        [SerializeField]
        private MenuID m_TargetMenu;

        [SerializeField]
        private GameObject m_IntroGO = null;

        [SerializeField]
        private GameObject m_VictoryGO = null;

        [SerializeField]
        private GameObject m_DefeatGO = null;
        
        [SerializeField]
        private Button m_ContinueButton = null;

        [SerializeField]
        private GameObject m_ContinueContent = null;

        [SerializeField]
        private GameObject m_WatchAdButton = null;

        [SerializeField]
        private GameObject m_PayHoneyDewButton = null;

        /// <summary>
        /// Display whose balance animation AnimateLevelSelection plays before the harvested honey
        /// dew is credited.
        /// </summary>
        [SerializeField]
        private LevelEvaluationHoneyDewDisplay m_HoneyDewDisplay = null;

        #endregion

        #region Methods

        public override void OnEnter()
        {
            base.OnEnter();

            AudioManager.StopAllSounds();

            PauseManager.SetPauseEnabled(PauseManager.PauseType.NonExclusiveMenu, true, false);

            // The level with id "IntroLevel" shows only the intro panel, so none of the continue
            // or second-chance checks below run for it.
            if (Level.Instance().CurrentLevelFile.id == "IntroLevel")
            {
                m_VictoryGO.SetActive(false);
                m_DefeatGO.SetActive(false);
                m_IntroGO.SetActive(true);
            }
            else
            {
                m_VictoryGO.SetActive(Level.Instance().completed);
                m_DefeatGO.SetActive(!Level.Instance().completed);
                m_IntroGO.SetActive(false);

                // A completed level with no successors has nothing to continue to, so its continue
                // button is disabled rather than hidden.
                if (Level.Instance().completed &&
                    Level.Instance().CurrentLevelFile.successors.Length == 0)
                {
                    m_ContinueButton.interactable = false;
                }

                if (m_DefeatGO.activeSelf)
                {
                    // A second chance is offered only while no continue has been used yet and
                    // waves remain. In that case only the ad button is hidden and the honey dew
                    // option stays; otherwise the whole continue block is hidden, for example when
                    // continueCount is already 1.
                    if (Level.Instance().continueCount < 1 &&
                        Level.Instance().waveLogic.numberOfWavesLeft > 0)
                    {
                        m_WatchAdButton.SetActive(false);
                    }
                    else
                    {
                        m_ContinueContent.SetActive(false);
                    }
                }
            }
        }

        public override void OnExit()
        {
            // Undoes the pause turned on in OnEnter before the base exit runs.
            PauseManager.SetPauseEnabled(PauseManager.PauseType.NonExclusiveMenu, false, false);

            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Coroutine behind the level selection button. The honey dew step runs only on defeat,
        /// once the listed tower and the honey dew feature are unlocked and the level's multiplier
        /// is positive. In that step the balance animation and a half-second wait finish before the
        /// harvest is credited and the regeneration countdown starts. Level selection opens only
        /// after that step, or right away when it is skipped.
        /// </summary>
        private IEnumerator AnimateLevelSelection()
        {
            if (m_DefeatGO.activeSelf &&
                PersistenceManager.IsTowerUnlocked(UnitManager.UnitType.MGTower_Upgrade2) &&
                Level.Instance().honeyDewMultiplier > 0 &&
                PersistenceManager.IsFeatureUnlocked(FeatureType.HoneyDew))
            {
                yield return StartCoroutine(m_HoneyDewDisplay.AnimateHoneyDewBalance());
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));
                Level.Instance().CreditHarvestedHoneyDew();
                Level.Instance().StartHoneyDewRegenerationCountdown();
            }
            
            GameLoop.Instance().BackToMenu(MenuID.LevelSelection);

            yield return null;
        }

        public void OnLevelSelectionButtonPressed()
        {
            try
            {
                StartCoroutine(AnimateLevelSelection());
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        public void OnReplayButtonPressed()
        {
            GameLoop.Instance().RestartLevel();
        }

        /// <summary>
        /// Moves on to the first successor of the current level. If that successor's index in
        /// LevelManager is above 10 (for example 11) and the level package is not unlocked, the
        /// purchase menu opens instead. Otherwise the successor goes to LevelPreviewMenu through
        /// its static AutoOpenLevelFile, which that menu reads when it is entered.
        /// </summary>
        public void OnContinueButtonPressed()
        {
            if(Level.Instance().CurrentLevelFile != null &&
                Level.Instance().CurrentLevelFile.successors.Length > 0)
            {
                LevelFile nextLevelFile = Level.Instance().CurrentLevelFile.successors[0];

                if (LevelManager.Instance.GetLevelIndex(nextLevelFile) > 10 &&
                   !PersistenceManager.IsLevelPackageUnlocked())
                {
                    var purchaseMenu = MenuManager.Instance().OpenMenu(MenuID.PurchaseLevelPack) as PurchaseLevelPackMenu;
                }
                else
                {
                    LevelPreviewMenu.AutoOpenLevelFile = nextLevelFile;
                    GameLoop.Instance().BackToMenu(MenuID.LevelPreview);
                }
            }
        }
         
        public void OnCloseAnimationFinished()
        {
            try
            {
                MenuManager.Instance().OpenMenu(m_TargetMenu);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        public void OnWatchAdButtonPressed()
        {
        }

        /// <summary>
        /// Buys a second chance for a fixed price of 100 honey dew. With a balance of 150, the 100
        /// is removed, an analytics event records the spend and the level continues; with 80
        /// nothing happens.
        /// </summary>
        public void OnPayHoneyDewButtonPressed()
        {
            int PRICE = 100;
            if (PersistenceManager.GetHoneyDewAmount() >= PRICE)
            {
                PersistenceManager.RemoveHoneyDew(PRICE);

                var eventName = UnityAnalyticsIntegration.EVENT_SECOND_CHANCE_USED;
                var parameters = new Dictionary<string, object>();
                parameters.Add(UnityAnalyticsIntegration.PARAMETER_SPENT_HONEY_DEW, true);
                UnityAnalyticsIntegration.CustomEvent(eventName, parameters);

                Level.Instance().ContinueAfterDefeat();
            }
        }

        /// <summary>
        /// Quits the application only when the dialog was answered Yes; any other result does
        /// nothing.
        /// </summary>
        private void OnQuitDialogResult(ModalDialog in_Dialog, ModalDialogResult in_ResultType)
        {
            try
            {
                if (in_ResultType == ModalDialogResult.Yes)
                {
                    Application.Quit();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        #endregion
    }
}
