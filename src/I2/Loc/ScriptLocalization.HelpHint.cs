/*
 * Supplies two hint texts, HelpHint/Top and HelpHint/Bottom, each looked up through
 * ScriptLocalization.Get on every read with FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class HelpHint
		{
			public static string Bottom { get { return ScriptLocalization.Get("HelpHint/Bottom", FixForRTL:false); } }
			public static string Top { get { return ScriptLocalization.Get("HelpHint/Top", FixForRTL:false); } }
		}
	}
} // I2.Loc
