/*
 * Builds one tower's row of upgrade buttons. Initialise looks up the tower's attributes, shows its
 * localized title only if the tower is unlocked, and creates one TowerUpgradeItemController per
 * upgrade, parenting each to the anchor with the same index. The tower's unlock flag is passed to
 * each item, so a locked tower gets locked upgrade content.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.Utils;

using DorneBex.BaF.Units;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;

using I2.Loc;


namespace DorneBex.BaF.UI
{
	public class TowerUpgradeGroup : MonoBehaviour
	{
		[SerializeField]
		private TowerUpgradeItemController     m_TowerUpgradeButtonPrefab;
		[SerializeField]
		private Text                           m_Title;
		[SerializeField]
		private RectTransform[]                m_UpgradeAnchors;

		private bool                           m_Active = true;


		private void OnEnable()
		{
		}

		private void OnDisable()
		{
		}

		public void Initialise(UnitManager.UnitType in_UnitType)
		{
			FriendlyUnitAttributeContainer 	attributes = GameParams.unitDB.GetFriendlyUnitData (in_UnitType);
			
			if (attributes != null)
			{
				bool unlocked = PersistenceManager.IsTowerUnlocked(in_UnitType);
				// A locked tower shows ??? instead of its translated name.
				m_Title.text = unlocked ? LocalizationManager.GetTermTranslation(attributes.title, false) : "???";

				FriendlyUnitAttributeContainer[] upgrades = GameParams.unitDB.GetFriendlyUnitUpgrades(in_UnitType);

				// Upgrades beyond the number of anchors are dropped; with 4 upgrades and 3
				// anchors, only 3 buttons are made.
				for (int i = 0; i < Mathf.Min(upgrades.Length, m_UpgradeAnchors.Length); i++)
				{
					TowerUpgradeItemController upgradeInst = Instantiate (m_TowerUpgradeButtonPrefab);
					upgradeInst.name = "TowerUpgradeButton_" + upgrades [i].unitType.ToString ();
					upgradeInst.Initialise (upgrades [i].unitType, unlocked);

					RectTransform rectTr = upgradeInst.GetComponent<RectTransform> ();
					rectTr.SetParent (m_UpgradeAnchors [i]);
					// A zero anchored position and unit scale snap the new button onto its anchor
					// after reparenting.
					rectTr.anchoredPosition = Vector2.zero;
					rectTr.localScale = Vector3.one;

					// The group's background takes its colour from the tower's category; when
					// there are no upgrades the loop never runs and the colour is left as it was.
					TowerCategoryData   categoryData = GameParams.globalParameters.GetTowerCategoryData(attributes.category);
					this.GetComponent<Image>().color = categoryData.color;
				}
			}
		}

		/// <summary>
		/// Checks the unlock flag of the upgrade's base tower, not of the upgrade itself.
		/// </summary>
		public bool IsUpgradeUnlocked(UnitManager.UnitType in_UnitType)
		{
			return PersistenceManager.IsTowerUnlocked (GameParams.unitDB.GetFriendlyUnitData (in_UnitType).baseUnit.unitType);
		}
	}
}
