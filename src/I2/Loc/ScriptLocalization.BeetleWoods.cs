/*
 * Supplies the BeetleWoods level's title, dialog lines and task prompt as static properties of
 * nested classes in the partial ScriptLocalization class. Every getter calls
 * ScriptLocalization.Get with a literal key and FixForRTL false, so each read is a fresh lookup in
 * the current language and nothing is stored between reads.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Class and key begin with BeetleWodds, so ImTheQueen is read from a top-level category
		/// apart from every BeetleWoods key, including those of BeetleWoods_QueenHornette below;
		/// changing either spelling changes which term is fetched.
		/// </summary>
		public static class BeetleWodds_QueenHornette
		{
			public static string ImTheQueen { get { return ScriptLocalization.Get("BeetleWodds/QueenHornette/ImTheQueen", FixForRTL:false); } }
		}

		public static class BeetleWoods
		{
			public static string Title { get { return ScriptLocalization.Get("BeetleWoods/Title", FixForRTL:false); } }
		}

		public static class BeetleWoods_Queen
		{
			public static string FightBees { get { return ScriptLocalization.Get("BeetleWoods/Queen/FightBees", FixForRTL:false); } }
			public static string ImTheBeeQueen { get { return ScriptLocalization.Get("BeetleWoods/Queen/ImTheBeeQueen", FixForRTL:false); } }
			public static string ItsBad { get { return ScriptLocalization.Get("BeetleWoods/Queen/ItsBad", FixForRTL:false); } }
			public static string LetsUseThem { get { return ScriptLocalization.Get("BeetleWoods/Queen/LetsUseThem", FixForRTL:false); } }
			public static string LittleBitHoney { get { return ScriptLocalization.Get("BeetleWoods/Queen/LittleBitHoney", FixForRTL:false); } }
			public static string SmellsLikeBeetles { get { return ScriptLocalization.Get("BeetleWoods/Queen/SmellsLikeBeetles", FixForRTL:false); } }
			public static string WhatABadQueen { get { return ScriptLocalization.Get("BeetleWoods/Queen/WhatABadQueen", FixForRTL:false); } }
		}

		/// <summary>
		/// Worked mapping: IGetYou reads BeetleWoods/QueenHornette/IGetYou, each underscore in the
		/// class name standing for a slash in the key.
		/// </summary>
		public static class BeetleWoods_QueenHornette
		{
			public static string IGetYou { get { return ScriptLocalization.Get("BeetleWoods/QueenHornette/IGetYou", FixForRTL:false); } }
			public static string ITakeItAll { get { return ScriptLocalization.Get("BeetleWoods/QueenHornette/ITakeItAll", FixForRTL:false); } }
			public static string LittleBee { get { return ScriptLocalization.Get("BeetleWoods/QueenHornette/LittleBee", FixForRTL:false); } }
		}

		public static class BeetleWoods_Task
		{
			public static string UseBall { get { return ScriptLocalization.Get("BeetleWoods/Task/UseBall", FixForRTL:false); } }
		}

		/// <summary>
		/// A property whose key has no matching term still compiles; what it then returns is
		/// decided by GetTermTranslation, not by this class.
		/// </summary>
		public static class BeetleWoods_Timmy
		{
			public static string Beetle { get { return ScriptLocalization.Get("BeetleWoods/Timmy/Beetle", FixForRTL:false); } }
			public static string BombadierBeetle { get { return ScriptLocalization.Get("BeetleWoods/Timmy/BombadierBeetle", FixForRTL:false); } }
			public static string DungBeetle { get { return ScriptLocalization.Get("BeetleWoods/Timmy/DungBeetle", FixForRTL:false); } }
			public static string Honey { get { return ScriptLocalization.Get("BeetleWoods/Timmy/Honey", FixForRTL:false); } }
		}
	}
} // I2.Loc
