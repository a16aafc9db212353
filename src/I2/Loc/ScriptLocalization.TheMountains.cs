/*
 * Supplies TheMountains level title and lines of the bee queen, Bienstein and a worker bee, each a
 * ScriptLocalization.Get call with a literal TheMountains/ key and FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class TheMountains
		{
			public static string Title { get { return ScriptLocalization.Get("TheMountains/Title", FixForRTL:false); } }
		}

		public static class TheMountains_BeeQueen
		{
			public static string BeeReady { get { return ScriptLocalization.Get("TheMountains/BeeQueen/BeeReady", FixForRTL:false); } }
			public static string NoHesAlive { get { return ScriptLocalization.Get("TheMountains/BeeQueen/NoHesAlive", FixForRTL:false); } }
			public static string WeHaveToGo { get { return ScriptLocalization.Get("TheMountains/BeeQueen/WeHaveToGo", FixForRTL:false); } }
		}

		/// <summary>
		/// Maybee reads TheMountains/Bienstein/Maybee, separate from BlackMothDown/Rambee/Maybee.
		/// </summary>
		public static class TheMountains_Bienstein
		{
			public static string Maybee { get { return ScriptLocalization.Get("TheMountains/Bienstein/Maybee", FixForRTL:false); } }
		}

		/// <summary>
		/// WorkerBee here, as in BlackMothDown_WorkerBee, sits under its level's segment, so the
		/// two classes share no keys.
		/// </summary>
		public static class TheMountains_WorkerBee
		{
			public static string InHornets { get { return ScriptLocalization.Get("TheMountains/WorkerBee/InHornets", FixForRTL:false); } }
		}
	}
} // I2.Loc
