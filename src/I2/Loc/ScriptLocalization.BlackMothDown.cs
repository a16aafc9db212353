/*
 * Supplies the BlackMothDown level's title and the lines of three speakers as static properties,
 * each a single call to ScriptLocalization.Get with a constant key and FixForRTL false. Nested
 * class names follow the key path, so BlackMothDown_Rambee.Plan reads BlackMothDown/Rambee/Plan.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class BlackMothDown
		{
			public static string Title { get { return ScriptLocalization.Get("BlackMothDown/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// BeeWorker here and WorkerBee below are different middle segments, so their keys never
		/// overlap.
		/// </summary>
		public static class BlackMothDown_BeeWorker
		{
			public static string WhatsUp { get { return ScriptLocalization.Get("BlackMothDown/BeeWorker/WhatsUp", FixForRTL:false); } }
		}

		public static class BlackMothDown_Rambee
		{
			public static string AndThere { get { return ScriptLocalization.Get("BlackMothDown/Rambee/AndThere", FixForRTL:false); } }
			public static string Ebene { get { return ScriptLocalization.Get("BlackMothDown/Rambee/Ebene", FixForRTL:false); } }
			public static string Maybee { get { return ScriptLocalization.Get("BlackMothDown/Rambee/Maybee", FixForRTL:false); } }
			public static string NotYet { get { return ScriptLocalization.Get("BlackMothDown/Rambee/NotYet", FixForRTL:false); } }
			public static string Plan { get { return ScriptLocalization.Get("BlackMothDown/Rambee/Plan", FixForRTL:false); } }
			public static string ThenWait { get { return ScriptLocalization.Get("BlackMothDown/Rambee/ThenWait", FixForRTL:false); } }
			public static string There { get { return ScriptLocalization.Get("BlackMothDown/Rambee/There", FixForRTL:false); } }
			public static string ThereAreTheMoths { get { return ScriptLocalization.Get("BlackMothDown/Rambee/ThereAreTheMoths", FixForRTL:false); } }
		}

		/// <summary>
		/// Now_ reads the key ending in Now?; the property name replaces the question mark with an
		/// underscore, while the key string keeps it so it matches the stored term.
		/// </summary>
		public static class BlackMothDown_WorkerBee
		{
			public static string LetsDoIt { get { return ScriptLocalization.Get("BlackMothDown/WorkerBee/LetsDoIt", FixForRTL:false); } }
			public static string Now_ { get { return ScriptLocalization.Get("BlackMothDown/WorkerBee/Now?", FixForRTL:false); } }
			public static string Win { get { return ScriptLocalization.Get("BlackMothDown/WorkerBee/Win", FixForRTL:false); } }
		}
	}
} // I2.Loc
