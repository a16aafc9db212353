/*
 * Supplies the titles and descriptions of permanent upgrades, one nested class per upgrade, each
 * with Description and Title properties that call ScriptLocalization.Get with a literal key and
 * FixForRTL false. Every key here sits under the PermanentUgrades category as written, so a term
 * saved under any other spelling of that segment is not found by these getters.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Worked mapping: Title reads PermanentUgrades/BeeHarvestSpeed/Title, and Description the
		/// same path ending in Description.
		/// </summary>
		public static class PermanentUgrades_BeeHarvestSpeed
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/BeeHarvestSpeed/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/BeeHarvestSpeed/Title", FixForRTL:false); } }
		}

		public static class PermanentUgrades_BeeMovementSpeed
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/BeeMovementSpeed/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/BeeMovementSpeed/Title", FixForRTL:false); } }
		}

		public static class PermanentUgrades_BeeProductionSpeed
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/BeeProductionSpeed/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/BeeProductionSpeed/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// GlobalNectarCapacity follows the same two-term shape; a further upgrade needs a class
		/// like this one and two terms under PermanentUgrades followed by the upgrade name.
		/// </summary>
		public static class PermanentUgrades_GlobalNectarCapacity
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/GlobalNectarCapacity/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/GlobalNectarCapacity/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// The HoneyDewRegeneration terms are independent of the Menu/LevelPreview regeneration
		/// labels.
		/// </summary>
		public static class PermanentUgrades_HoneyDewRegeneration
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/HoneyDewRegeneration/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/HoneyDewRegeneration/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// InitialTowerLevel terms are separate from the tower upgrade texts under Tower/.
		/// </summary>
		public static class PermanentUgrades_InitialTowerLevel
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/InitialTowerLevel/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/InitialTowerLevel/Title", FixForRTL:false); } }
		}

		public static class PermanentUgrades_PollenHarvestBonus
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/PollenHarvestBonus/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/PollenHarvestBonus/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// ResearchSpeed terms differ from the Menu/Research and ModalDlg research dialog keys.
		/// </summary>
		public static class PermanentUgrades_ResearchSpeed
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/ResearchSpeed/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/ResearchSpeed/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// The WaterBoostDuration terms are separate from Help/HowToPlay/WaterBoost and
		/// Desert/Queen/Waterboost.
		/// </summary>
		public static class PermanentUgrades_WaterBoostDuration
		{
			public static string Description { get { return ScriptLocalization.Get("PermanentUgrades/WaterBoostDuration/Description", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("PermanentUgrades/WaterBoostDuration/Title", FixForRTL:false); } }
		}
	}
} // I2.Loc
