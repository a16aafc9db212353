/*
 * Confirmation dialog for unlocking a tower upgrade, built on the base dialog's lifecycle.
 * Assigning upgradeData reruns Initialise, which fills the price and time labels from the data.
 * Start calls Initialise again when the queued dialog is shown, and OnEnter then hides the time
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

using DorneBex.Utils;

using DorneBex.BaF.Audio;
using DorneBex.BaF.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Premium; 
using DorneBex.BaF.Config; 
using DorneBex.BaF.Persistence;
using DorneBex.BaF; 

namespace DorneBex.BaF.UI
{
    public class UnlockUpgradeConfirmation : ModalDialog
    {
        [SerializeField]
        private Text m_PriceLabel; 

        [SerializeField]
        private Text m_TimeLabel;

        [SerializeField]
        private Image m_IconImage;

        private TowerUpgradeItem m_UpgradeData; 

        protected override void OnEnter()
        {
            base.OnEnter();

            m_TimeLabel.enabled = false;
        }

        protected override void OnExit()
        {
            base.OnExit(); 
        }

        protected override void Initialise()
        {
            base.Initialise();

            if (m_UpgradeData != null)
            {
                m_PriceLabel.text = m_UpgradeData.price.ToString();

                int time = m_UpgradeData.unlockTime;
                var data = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.ResearchSpeed); 
                // Subtracts the research-speed upgrade's share: 600 with a percentage of 0.25
                // gives 600 - 150 = 450, and the cast truncates the reduction toward zero.
                time -= (int)(time * data.percentage);
               
                time = -1;
                m_TimeLabel.text = TimeUtils.GetFormattedTextTime(time); 
            }
        }

        public TowerUpgradeItem upgradeData
        {
            get { return m_UpgradeData; }
            set
            {
                m_UpgradeData = value;
                // Also resets the base closable flag, so setting the data on an open dialog
                // disables Escape until OnOpenAnimationEnded runs again.
                Initialise(); 
            }
        }
    }

}
