/*
 * Supplies general task prompts as static properties, each looking up a literal Task/ key through
 * ScriptLocalization.Get with FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class Task
		{
			/// <summary>
			/// Task/CollectHoneyDew is separate from the HoneyDewLevel/Task prompts, which have
			/// their own category.
			/// </summary>
			public static string CollectHoneyDew { get { return ScriptLocalization.Get("Task/CollectHoneyDew", FixForRTL:false); } }
			public static string PollinateFields { get { return ScriptLocalization.Get("Task/PollinateFields", FixForRTL:false); } }
			public static string RescueBees { get { return ScriptLocalization.Get("Task/RescueBees", FixForRTL:false); } }
			/// <summary>
			/// The TouchController terms come as plain and Tower variants, Start and StartTower,
			/// FullyCharged and FullyChargedTower, each its own key; ChargingStart has no Tower
			/// variant.
			/// </summary>
			public static string TouchControllerChargingStart { get { return ScriptLocalization.Get("Task/TouchControllerChargingStart", FixForRTL:false); } }
			public static string TouchControllerFullyCharged { get { return ScriptLocalization.Get("Task/TouchControllerFullyCharged", FixForRTL:false); } }
			public static string TouchControllerFullyChargedTower { get { return ScriptLocalization.Get("Task/TouchControllerFullyChargedTower", FixForRTL:false); } }
			public static string TouchControllerStart { get { return ScriptLocalization.Get("Task/TouchControllerStart", FixForRTL:false); } }
			public static string TouchControllerStartTower { get { return ScriptLocalization.Get("Task/TouchControllerStartTower", FixForRTL:false); } }
			public static string WaitForPollen { get { return ScriptLocalization.Get("Task/WaitForPollen", FixForRTL:false); } }
		}
	}
} // I2.Loc
