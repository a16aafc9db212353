/*
 * Supplies loading screen texts, a loading label, a level preparation message and eleven tips,
 * each a static property that calls ScriptLocalization.Get with a literal LoadingScreen/ key and
 * FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class LoadingScreen
		{
			public static string Loading { get { return ScriptLocalization.Get("LoadingScreen/Loading", FixForRTL:false); } }
			public static string PreparingLevel { get { return ScriptLocalization.Get("LoadingScreen/PreparingLevel", FixForRTL:false); } }
			/// <summary>
			/// Tip properties are ordered as strings, so Tip10 and Tip11 come between Tip1 and
			/// Tip2. Nothing here selects a tip by number; a caller wanting tip n can call Get with
			/// LoadingScreen/Tip followed by n, which for n = 7 gives the same key as Tip7.
			/// </summary>
			public static string Tip1 { get { return ScriptLocalization.Get("LoadingScreen/Tip1", FixForRTL:false); } }
			public static string Tip10 { get { return ScriptLocalization.Get("LoadingScreen/Tip10", FixForRTL:false); } }
			public static string Tip11 { get { return ScriptLocalization.Get("LoadingScreen/Tip11", FixForRTL:false); } }
			public static string Tip2 { get { return ScriptLocalization.Get("LoadingScreen/Tip2", FixForRTL:false); } }
			public static string Tip3 { get { return ScriptLocalization.Get("LoadingScreen/Tip3", FixForRTL:false); } }
			public static string Tip4 { get { return ScriptLocalization.Get("LoadingScreen/Tip4", FixForRTL:false); } }
			public static string Tip5 { get { return ScriptLocalization.Get("LoadingScreen/Tip5", FixForRTL:false); } }
			public static string Tip6 { get { return ScriptLocalization.Get("LoadingScreen/Tip6", FixForRTL:false); } }
			public static string Tip7 { get { return ScriptLocalization.Get("LoadingScreen/Tip7", FixForRTL:false); } }
			public static string Tip8 { get { return ScriptLocalization.Get("LoadingScreen/Tip8", FixForRTL:false); } }
			public static string Tip9 { get { return ScriptLocalization.Get("LoadingScreen/Tip9", FixForRTL:false); } }
		}
	}
} // I2.Loc
