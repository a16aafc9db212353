/*
 * Supplies the Desert level's title and lines for a hornet fighter and the queen, each a static
 * property that calls ScriptLocalization.Get with a constant key and FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class Desert
		{
			public static string Title { get { return ScriptLocalization.Get("Desert/Title", FixForRTL:false); } }
		}

		public static class Desert_HornetFighter
		{
			public static string Answer { get { return ScriptLocalization.Get("Desert/HornetFighter/Answer", FixForRTL:false); } }
			public static string Attack { get { return ScriptLocalization.Get("Desert/HornetFighter/Attack", FixForRTL:false); } }
			public static string First { get { return ScriptLocalization.Get("Desert/HornetFighter/First", FixForRTL:false); } }
		}

		/// <summary>
		/// Desert/Queen and Desert/QueenDialog below are separate categories; Answer is also
		/// defined in Desert_HornetFighter, and the two Answer members read different keys.
		/// </summary>
		public static class Desert_Queen
		{
			public static string Answer { get { return ScriptLocalization.Get("Desert/Queen/Answer", FixForRTL:false); } }
			public static string End { get { return ScriptLocalization.Get("Desert/Queen/End", FixForRTL:false); } }
			public static string MoreHornets { get { return ScriptLocalization.Get("Desert/Queen/MoreHornets", FixForRTL:false); } }
			public static string NotEnoughPollination { get { return ScriptLocalization.Get("Desert/Queen/NotEnoughPollination", FixForRTL:false); } }
			/// <summary>
			/// The key ends in Waterboost with a lowercase b, and the lookup uses that spelling as
			/// written.
			/// </summary>
			public static string Waterboost { get { return ScriptLocalization.Get("Desert/Queen/Waterboost", FixForRTL:false); } }
		}

		public static class Desert_QueenDialog
		{
			public static string HornetsComming { get { return ScriptLocalization.Get("Desert/QueenDialog/HornetsComming", FixForRTL:false); } }
			public static string Start { get { return ScriptLocalization.Get("Desert/QueenDialog/Start", FixForRTL:false); } }
		}
	}
} // I2.Loc
