/*
 * Supplies dialog lines for the queen, QueenHornetta and Timmy under the TheHornetQueenStrikesBack
 * category, each a static property that calls ScriptLocalization.Get with FixForRTL false. The
 * level title lives under HornetQueenStrikesBack, without the leading The, so it is read through a
 * different class.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class TheHornetQueenStrikesBack_Queen
		{
			public static string IWantPeace { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/Queen/IWantPeace", FixForRTL:false); } }
			public static string ToMany { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/Queen/ToMany", FixForRTL:false); } }
			public static string WeCanGothis { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/Queen/WeCanGothis", FixForRTL:false); } }
			public static string Why { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/Queen/Why", FixForRTL:false); } }
		}

		/// <summary>
		/// The speaker segment is QueenHornetta, while other levels use QueenHornette; the two
		/// spellings name separate categories of terms.
		/// </summary>
		public static class TheHornetQueenStrikesBack_QueenHornetta
		{
			public static string HereIAm { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/QueenHornetta/HereIAm", FixForRTL:false); } }
			public static string Run { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/QueenHornetta/Run", FixForRTL:false); } }
			public static string TrashTalk { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/QueenHornetta/TrashTalk", FixForRTL:false); } }
		}

		/// <summary>
		/// ThereAreToMany here and RambeeRises/Timmy/ThereAreTooMany are different keys, each read
		/// exactly as written.
		/// </summary>
		public static class TheHornetQueenStrikesBack_Timmy
		{
			public static string ThereAreToMany { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/Timmy/ThereAreToMany", FixForRTL:false); } }
			public static string ToPowerful { get { return ScriptLocalization.Get("TheHornetQueenStrikesBack/Timmy/ToPowerful", FixForRTL:false); } }
		}
	}
} // I2.Loc
