/*
 * Holds the research tab bar and the tower upgrades tab, and exposes both through read-only
 * properties. Code that opens this menu can use them to pick a tab and scroll to a tower, as the
 * new-research hint does. Back checks with ScriptSequenceManager before setting the "Close"
 * animator trigger, and the close-animation callback steps back with MenuManager.GoBack.
 */
using DorneBex.BaF.ScriptSequence;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Manages the global research menu 
    /// </summary>
    public class ResearchMenu : MenuBaseComponent
    {
        [SerializeField]
        private TabBarController m_TabBar;
        [SerializeField]
        private TowerUpgradesController m_TowerUpgradesController;

        #region ------- INIT, UPDATE, DEINIT - -------------
        public override void OnEnter()
        {
            base.OnEnter();
        }



        public override void OnExit()
        {
            base.OnExit();
        }



        public override void OnUpdate()
        {
            base.OnUpdate();
        }
        #endregion End Init - Update - Deinit



        #region --------- EVENT CALLBACKS -----------------------------

        public void OnBackPressed()
        {
            try
            {
                // If the script sequence rejects the CloseTowerUpgradeMenu interaction, the back
                // press is ignored and the menu stays open. A default InteractionData is passed
                // because no extra data is needed.
                if (!ScriptSequenceManager.ValidateInteraction(InteractionType.CloseTowerUpgradeMenu, default(InteractionData)))
                    return;

                gameObject.GetComponent<Animator>().SetTrigger("Close");
            }

            catch (System.Exception ex)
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

            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
        #endregion



        /// <summary>
        /// NewResearchHintMenu uses this property to scroll to a newly unlocked tower.
        /// </summary>
        public TowerUpgradesController towerUpgradesTab
        {
            get
            {
                return m_TowerUpgradesController;
            }
        }

        /// <summary>
        /// Callers pick the active tab through this property; the permanent research tab is index
        /// 1.
        /// </summary>
        public TabBarController tabBar
        {
            get
            {
                return m_TabBar;
            }
        }
    }
}
