/*
 * Supplies five demo dialog lines, each fetched by ScriptLocalization.Get from a DemoDialog/ key
 * with FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Keys have two segments, DemoDialog and the member name, with no speaker segment between
		/// them; member order is alphabetical, not the One, Two, Three order the names suggest.
		/// </summary>
		public static class DemoDialog
		{
			public static string ProfessorOne { get { return ScriptLocalization.Get("DemoDialog/ProfessorOne", FixForRTL:false); } }
			public static string ProfessorTwo { get { return ScriptLocalization.Get("DemoDialog/ProfessorTwo", FixForRTL:false); } }
			public static string QueenOne { get { return ScriptLocalization.Get("DemoDialog/QueenOne", FixForRTL:false); } }
			public static string QueenThree { get { return ScriptLocalization.Get("DemoDialog/QueenThree", FixForRTL:false); } }
			public static string QueenTwo { get { return ScriptLocalization.Get("DemoDialog/QueenTwo", FixForRTL:false); } }
		}
	}
} // I2.Loc
