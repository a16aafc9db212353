/*
 * Fills this menu's build buttons with the price, unit type and icon of each friendly tower in the
 * configured category, taken in order from the unit database, and greys out buttons whose
 * requirements are not met.
 */
namespace DorneBex.BaF.UI
{
	using UnityEngine;
	using Config;
	using Units;

	public class BuildLayout : HexMenuLayout
	{
		[SerializeField]
		private UnitManager.TowerCategory m_TowerCategory;


		public override bool Initialise(HexMenu in_ParentMenu, HexMenuContextObject in_ContextObject)
		{
			var success = base.Initialise(in_ParentMenu, in_ContextObject);
			var backButton = GetButton<OpenLayoutButton>();
			if (backButton != null)
			{
				backButton.layout = parentMenu.previousLayout;
			}
			var towers = GameParams.unitDB.GetFriendlyUnitsByCategory(m_TowerCategory);
			int towerIndex = 0;
			// Every spawned button, build or not, uses up one tower slot. Once the towers run out,
			// the remaining buttons keep their prefab values.
			foreach (var b in m_ButtonInstances)
			{
				if (towerIndex >= towers.Count)
				{
					continue;
				}
				if (b is BuildTowerButton)
				{
					(b as BuildTowerButton).price = towers[towerIndex].price;
					(b as BuildTowerButton).unitType = towers[towerIndex].unitType;
					(b as BuildTowerButton).icon = towers[towerIndex].icon;

					b.OnButtonPressed -= OnButtonPressed;
					b.OnButtonPressed += OnButtonPressed;
					b.SetActive(b.RequirementsMet());
				}
				towerIndex++;
			}
			return success;
		}
	}
}
