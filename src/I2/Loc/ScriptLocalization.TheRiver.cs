/*
 * Supplies TheRiver level title and lines of a hornet fighter, the queen and QueenHornette, each a
 * static property calling ScriptLocalization.Get with a literal TheRiver/ key and FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class TheRiver
		{
			public static string Title { get { return ScriptLocalization.Get("TheRiver/Title", FixForRTL:false); } }
		}

		public static class TheRiver_HornetFighter
		{
			public static string Attack { get { return ScriptLocalization.Get("TheRiver/HornetFighter/Attack", FixForRTL:false); } }
		}

		public static class TheRiver_Queen
		{
			/// <summary>
			/// DungBalls is a queen line; the dung ball shop captions are Menu/Shop keys and
			/// separate terms.
			/// </summary>
			public static string DungBalls { get { return ScriptLocalization.Get("TheRiver/Queen/DungBalls", FixForRTL:false); } }
			public static string WeDidIt { get { return ScriptLocalization.Get("TheRiver/Queen/WeDidIt", FixForRTL:false); } }
		}

		public static class TheRiver_QueenHornette
		{
			public static string DontPass { get { return ScriptLocalization.Get("TheRiver/QueenHornette/DontPass", FixForRTL:false); } }
		}
	}
} // I2.Loc
