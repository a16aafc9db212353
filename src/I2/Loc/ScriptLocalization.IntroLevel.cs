/*
 * Supplies the intro level's title, hornet queen taunts, task prompts and Timmy's lines as static
 * properties, each a single ScriptLocalization.Get call with a literal IntroLevel/ key and
 * FixForRTL false. Reading a property twice performs two lookups, so the text follows the language
 * current when it is read.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class IntroLevel
		{
			public static string Title { get { return ScriptLocalization.Get("IntroLevel/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Five taunts under IntroLevel/HornetQueen, a category unrelated to the Enemy/HornetQueen
		/// name and description terms.
		/// </summary>
		public static class IntroLevel_HornetQueen
		{
			public static string BiggerGuns { get { return ScriptLocalization.Get("IntroLevel/HornetQueen/BiggerGuns", FixForRTL:false); } }
			public static string GetHoney { get { return ScriptLocalization.Get("IntroLevel/HornetQueen/GetHoney", FixForRTL:false); } }
			public static string Ha { get { return ScriptLocalization.Get("IntroLevel/HornetQueen/Ha", FixForRTL:false); } }
			public static string ImComming { get { return ScriptLocalization.Get("IntroLevel/HornetQueen/ImComming", FixForRTL:false); } }
			public static string RunBeesRun { get { return ScriptLocalization.Get("IntroLevel/HornetQueen/RunBeesRun", FixForRTL:false); } }
		}

		/// <summary>
		/// FindAttacker and FindAttackers2 are separate keys; the second is not built from the
		/// first.
		/// </summary>
		public static class IntroLevel_Task
		{
			public static string Bomber { get { return ScriptLocalization.Get("IntroLevel/Task/Bomber", FixForRTL:false); } }
			public static string FindAttacker { get { return ScriptLocalization.Get("IntroLevel/Task/FindAttacker", FixForRTL:false); } }
			public static string FindAttackers2 { get { return ScriptLocalization.Get("IntroLevel/Task/FindAttackers2", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys begin IntroLevel/Timmty, apart from IntroLevel/Timmy below, so NoChance is reached
		/// only through this class.
		/// </summary>
		public static class IntroLevel_Timmty
		{
			public static string NoChance { get { return ScriptLocalization.Get("IntroLevel/Timmty/NoChance", FixForRTL:false); } }
		}

		/// <summary>
		/// Four lines under IntroLevel/Timmy, in alphabetical member order.
		/// </summary>
		public static class IntroLevel_Timmy
		{
			public static string OhNoTheHornetQueen { get { return ScriptLocalization.Get("IntroLevel/Timmy/OhNoTheHornetQueen", FixForRTL:false); } }
			public static string OtherAttackers { get { return ScriptLocalization.Get("IntroLevel/Timmy/OtherAttackers", FixForRTL:false); } }
			public static string Puh { get { return ScriptLocalization.Get("IntroLevel/Timmy/Puh", FixForRTL:false); } }
			public static string WeAreUnderAttack { get { return ScriptLocalization.Get("IntroLevel/Timmy/WeAreUnderAttack", FixForRTL:false); } }
		}
	}
} // I2.Loc
