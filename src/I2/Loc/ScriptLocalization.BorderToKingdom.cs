/*
 * Supplies texts for the BorderToKingdom level: queen, scorpion, hornet and Timmy lines, a title
 * and task prompts, each a static property calling ScriptLocalization.Get with a literal key and
 * FixForRTL false. The keys fall under two top-level categories, BorderToKindom for the dialog
 * classes and BorderToKingdom for the title and tasks, and each lookup uses the spelling exactly
 * as written.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Because this class and its keys carry the BorderToKindom spelling, a new dialog line
		/// added here needs that same category in its key, or the term is looked for under a
		/// category that may not hold it.
		/// </summary>
		public static class BorderToKindom_HornetFighter
		{
			public static string Fleas { get { return ScriptLocalization.Get("BorderToKindom/HornetFighter/Fleas", FixForRTL:false); } }
			public static string ForTheQueen { get { return ScriptLocalization.Get("BorderToKindom/HornetFighter/ForTheQueen", FixForRTL:false); } }
		}

		/// <summary>
		/// Nine queen lines; Infection here reads BorderToKindom/Queen/Infection and is separate
		/// from the Infection terms under Enemy/Specialty and Help/HowToPlay.
		/// </summary>
		public static class BorderToKindom_Queen
		{
			public static string AreThereStillLivings { get { return ScriptLocalization.Get("BorderToKindom/Queen/AreThereStillLivings", FixForRTL:false); } }
			public static string FollowThem { get { return ScriptLocalization.Get("BorderToKindom/Queen/FollowThem", FixForRTL:false); } }
			public static string Infection { get { return ScriptLocalization.Get("BorderToKindom/Queen/Infection", FixForRTL:false); } }
			public static string OhNoZombee { get { return ScriptLocalization.Get("BorderToKindom/Queen/OhNoZombee", FixForRTL:false); } }
			public static string Start { get { return ScriptLocalization.Get("BorderToKindom/Queen/Start", FixForRTL:false); } }
			public static string Thanks { get { return ScriptLocalization.Get("BorderToKindom/Queen/Thanks", FixForRTL:false); } }
			public static string TimmyComming { get { return ScriptLocalization.Get("BorderToKindom/Queen/TimmyComming", FixForRTL:false); } }
			public static string WhatHappened { get { return ScriptLocalization.Get("BorderToKindom/Queen/WhatHappened", FixForRTL:false); } }
			public static string Who { get { return ScriptLocalization.Get("BorderToKindom/Queen/Who", FixForRTL:false); } }
		}

		public static class BorderToKindom_Scorpion
		{
			public static string AhInfectionPlagus { get { return ScriptLocalization.Get("BorderToKindom/Scorpion/AhInfectionPlagus", FixForRTL:false); } }
			public static string GoodBye { get { return ScriptLocalization.Get("BorderToKindom/Scorpion/GoodBye", FixForRTL:false); } }
		}

		public static class BorderToKindom_Timmy
		{
			public static string History { get { return ScriptLocalization.Get("BorderToKindom/Timmy/History", FixForRTL:false); } }
			public static string TheyareComming { get { return ScriptLocalization.Get("BorderToKindom/Timmy/TheyareComming", FixForRTL:false); } }
			public static string Yes { get { return ScriptLocalization.Get("BorderToKindom/Timmy/Yes", FixForRTL:false); } }
			public static string Zombees { get { return ScriptLocalization.Get("BorderToKindom/Timmy/Zombees", FixForRTL:false); } }
		}

		/// <summary>
		/// The member is lowercase hello, copying the last key segment as written.
		/// </summary>
		public static class BorderToKindom_Zombee
		{
			public static string hello { get { return ScriptLocalization.Get("BorderToKindom/Zombee/hello", FixForRTL:false); } }
		}

		public static class BorderToKingdom
		{
			public static string Title { get { return ScriptLocalization.Get("BorderToKingdom/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Task prompts under BorderToKingdom/Task, sharing the title class's spelling rather than
		/// that of the BorderToKindom dialog classes.
		/// </summary>
		public static class BorderToKingdom_Task
		{
			public static string BeeToTelescop { get { return ScriptLocalization.Get("BorderToKingdom/Task/BeeToTelescop", FixForRTL:false); } }
			public static string OpenHiveForScorpion { get { return ScriptLocalization.Get("BorderToKingdom/Task/OpenHiveForScorpion", FixForRTL:false); } }
			public static string PressScorpionButton { get { return ScriptLocalization.Get("BorderToKingdom/Task/PressScorpionButton", FixForRTL:false); } }
		}
	}
} // I2.Loc
