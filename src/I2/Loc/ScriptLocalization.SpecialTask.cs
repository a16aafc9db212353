/*
 * Supplies a caption and per-level special task texts, each a static property that calls
 * ScriptLocalization.Get with a literal SpecialTask/ key and FixForRTL false. The level members
 * cover Level2 through Level20 and are separate terms, so a level's text is chosen by which
 * property, or which key, the caller uses.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class SpecialTask
		{
			/// <summary>
			/// Caption reads SpecialTask/Caption, a heading term apart from the numbered level
			/// texts.
			/// </summary>
			public static string Caption { get { return ScriptLocalization.Get("SpecialTask/Caption", FixForRTL:false); } }
			/// <summary>
			/// Members are sorted as strings, so Level10 to Level19 come before Level2. To fetch by
			/// number, a caller can build SpecialTask/Level plus the number and call Get: level 7
			/// gives SpecialTask/Level7, the same key Level7 uses.
			/// </summary>
			public static string Level10 { get { return ScriptLocalization.Get("SpecialTask/Level10", FixForRTL:false); } }
			public static string Level11 { get { return ScriptLocalization.Get("SpecialTask/Level11", FixForRTL:false); } }
			public static string Level12 { get { return ScriptLocalization.Get("SpecialTask/Level12", FixForRTL:false); } }
			public static string Level13 { get { return ScriptLocalization.Get("SpecialTask/Level13", FixForRTL:false); } }
			public static string Level14 { get { return ScriptLocalization.Get("SpecialTask/Level14", FixForRTL:false); } }
			public static string Level15 { get { return ScriptLocalization.Get("SpecialTask/Level15", FixForRTL:false); } }
			public static string Level16 { get { return ScriptLocalization.Get("SpecialTask/Level16", FixForRTL:false); } }
			public static string Level17 { get { return ScriptLocalization.Get("SpecialTask/Level17", FixForRTL:false); } }
			public static string Level18 { get { return ScriptLocalization.Get("SpecialTask/Level18", FixForRTL:false); } }
			public static string Level19 { get { return ScriptLocalization.Get("SpecialTask/Level19", FixForRTL:false); } }
			public static string Level2 { get { return ScriptLocalization.Get("SpecialTask/Level2", FixForRTL:false); } }
			public static string Level20 { get { return ScriptLocalization.Get("SpecialTask/Level20", FixForRTL:false); } }
			public static string Level3 { get { return ScriptLocalization.Get("SpecialTask/Level3", FixForRTL:false); } }
			public static string Level4 { get { return ScriptLocalization.Get("SpecialTask/Level4", FixForRTL:false); } }
			public static string Level5 { get { return ScriptLocalization.Get("SpecialTask/Level5", FixForRTL:false); } }
			public static string Level6 { get { return ScriptLocalization.Get("SpecialTask/Level6", FixForRTL:false); } }
			public static string Level7 { get { return ScriptLocalization.Get("SpecialTask/Level7", FixForRTL:false); } }
			public static string Level8 { get { return ScriptLocalization.Get("SpecialTask/Level8", FixForRTL:false); } }
			public static string Level9 { get { return ScriptLocalization.Get("SpecialTask/Level9", FixForRTL:false); } }
		}
	}
} // I2.Loc
