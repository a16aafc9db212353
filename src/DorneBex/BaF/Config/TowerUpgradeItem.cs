/*
 * Ties a research item to a unit type, the key that GetTowerUpgradeItem matches on.
 */
using DorneBex.BaF.Units;
using System;

namespace DorneBex.BaF.Config
{
    [Serializable]
	public class TowerUpgradeItem : ResearchItem
	{
		public UnitManager.UnitType upgradeType;
	}
}
