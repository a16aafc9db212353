/*
 * Supplies the honey dew level's title, queen lines and task prompts as static properties. Each
 * getter passes a literal key and FixForRTL false to ScriptLocalization.Get; the title sits under
 * HoneyDewForest while the dialog and task classes use HoneyDewLevel, two top-level categories
 * that the lookup keeps apart.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class HoneyDewForest
		{
			public static string Title { get { return ScriptLocalization.Get("HoneyDewForest/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Worked mapping: WeMakeIt reads HoneyDewLevel/QueenDialog/WeMakeIt; TowerUpgradeMore and
		/// TowerUpgradUnlock are two distinct keys whose property names copy them letter for
		/// letter.
		/// </summary>
		public static class HoneyDewLevel_QueenDialog
		{
			public static string Fleas { get { return ScriptLocalization.Get("HoneyDewLevel/QueenDialog/Fleas", FixForRTL:false); } }
			public static string NotEnoughHoneyDew { get { return ScriptLocalization.Get("HoneyDewLevel/QueenDialog/NotEnoughHoneyDew", FixForRTL:false); } }
			public static string Start { get { return ScriptLocalization.Get("HoneyDewLevel/QueenDialog/Start", FixForRTL:false); } }
			public static string TowerUpgradeMore { get { return ScriptLocalization.Get("HoneyDewLevel/QueenDialog/TowerUpgradeMore", FixForRTL:false); } }
			public static string TowerUpgradUnlock { get { return ScriptLocalization.Get("HoneyDewLevel/QueenDialog/TowerUpgradUnlock", FixForRTL:false); } }
			public static string TwoWays { get { return ScriptLocalization.Get("HoneyDewLevel/QueenDialog/TwoWays", FixForRTL:false); } }
			public static string WeMakeIt { get { return ScriptLocalization.Get("HoneyDewLevel/QueenDialog/WeMakeIt", FixForRTL:false); } }
			public static string YouDidIt { get { return ScriptLocalization.Get("HoneyDewLevel/QueenDialog/YouDidIt", FixForRTL:false); } }
		}

		/// <summary>
		/// Six task prompts; PressUpgradeButton and PressUpgradeButtonToUpgrade share a prefix but
		/// are separate terms, each fetched by its own full key.
		/// </summary>
		public static class HoneyDewLevel_Task
		{
			public static string BuyUpgrade { get { return ScriptLocalization.Get("HoneyDewLevel/Task/BuyUpgrade", FixForRTL:false); } }
			public static string CloseUpgradeMenu { get { return ScriptLocalization.Get("HoneyDewLevel/Task/CloseUpgradeMenu", FixForRTL:false); } }
			public static string PressATower { get { return ScriptLocalization.Get("HoneyDewLevel/Task/PressATower", FixForRTL:false); } }
			public static string PressUpgradeButton { get { return ScriptLocalization.Get("HoneyDewLevel/Task/PressUpgradeButton", FixForRTL:false); } }
			public static string PressUpgradeButtonToUpgrade { get { return ScriptLocalization.Get("HoneyDewLevel/Task/PressUpgradeButtonToUpgrade", FixForRTL:false); } }
			public static string WaitForResearch { get { return ScriptLocalization.Get("HoneyDewLevel/Task/WaitForResearch", FixForRTL:false); } }
		}
	}
} // I2.Loc
