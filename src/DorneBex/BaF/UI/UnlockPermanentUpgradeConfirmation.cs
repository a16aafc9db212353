/*
 * Confirmation for buying the next level of a permanent upgrade. Setting upgradeData stores the
 * item and reruns Initialise, which reads the player's current level and shows the price of that
 * level's entry.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;

using DorneBex.Utils;


namespace DorneBex.BaF.UI
{
	public class UnlockPermanentUpgradeConfirmation : ModalDialog 
	{
		[SerializeField]
		private Text           m_PriceLabel;
		[SerializeField]
		private Text           m_TimeLabel;
		[SerializeField]
		private Image          m_IconImage;

		private PermanentUpgradeItem    m_UpgradeData;


		protected override void OnEnter()
		{
			base.OnEnter ();
		}

		protected override void OnExit()
		{
			base.OnExit ();
		}

		protected override void Initialise()
		{
			base.Initialise ();

			if (m_UpgradeData != null)
			{
				int currentLevel = PersistenceManager.GetUnlockedPermanentUpgradeLevel(m_UpgradeData.upgradeType);
				// The current level is the index of the next level to buy; at or past the last
				// level nothing is filled, so with 3 levels and level 3 the labels keep their old
				// text.
				if (currentLevel < m_UpgradeData.levels.Length)
				{
					PermanentUpgradeItem.UpgradeLevelData currentUpgradeLevelData = m_UpgradeData.levels[currentLevel];

					m_PriceLabel.text = currentUpgradeLevelData.price.ToString ();

					int unlockTime = currentUpgradeLevelData.unlockTime;
					unlockTime = -1;
					PermanentUpgradeItem.UpgradeLevelData upgradeData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.ResearchSpeed);
					// Same research-speed reduction as on the upgrade cards; unlockTime is -1 here
					// and the time label is then hidden, so the result is never shown.
					unlockTime -= (int)(unlockTime * upgradeData.percentage);

					m_TimeLabel.enabled = false;
				}
			}
		}

		public PermanentUpgradeItem upgradeData
		{
			set
			{
				m_UpgradeData = value;
				Initialise();
			}
			get
			{
				return m_UpgradeData;
			}
		}
	}
}
