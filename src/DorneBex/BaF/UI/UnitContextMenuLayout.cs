/*
 * Fills a unit menu's upgrade buttons with the upgrades of the unit's base type, or of its own
 * type when it has no base unit. Buttons left without an upgrade are hidden.
 */
namespace DorneBex.BaF.UI
{
	using Units;
	using Config;

	public class UnitContextMenuLayout : HexMenuLayout
	{
		public override bool Initialise(HexMenu in_ParentMenu, HexMenuContextObject in_ContextObject)
		{
			var success = base.Initialise(in_ParentMenu, in_ContextObject);
			var unit = in_ContextObject.GetComponent<Unit>();
			if (unit == null)
			{
				UnityEngine.Debug.LogError("UnitContextMenuLayout.Initialise: contextObject is not a unit!");
				return false;
			}
			var data = GameParams.unitDB.GetFriendlyUnitData(unit.unitType);

			var availableUpgrades = data.baseUnit == null ? GameParams.unitDB.GetFriendlyUnitUpgrades(data.unitType) : GameParams.unitDB.GetFriendlyUnitUpgrades(data.baseUnit.unitType);

			var upgradeButtons = GetButtons<UpgradeTowerButton>();
			// Upgrades are assigned from the last one backwards. With two upgrades and three
			// buttons, the first button gets upgrade 1, the second gets upgrade 0 and the third is
			// hidden.
			int upgradeIndex = availableUpgrades == null ? -1 : availableUpgrades.Length - 1;
			foreach (var upgradeButton in upgradeButtons)
			{
				if (availableUpgrades != null && upgradeIndex >= 0)
				{
					upgradeButton.Initialise(availableUpgrades[upgradeIndex]);
					upgradeButton.SetActive(upgradeButton.RequirementsMet());
				}
				else
				{
					upgradeButton.isVisible = false;
				}
				upgradeIndex--;
			}
			return success;
		}
	}
}
