/*
 * Supplies the Homeland level title by looking up Homeland/Title through ScriptLocalization.Get on
 * each read.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class Homeland
		{
			public static string Title { get { return ScriptLocalization.Get("Homeland/Title", FixForRTL:false); } }
		}
	}
} // I2.Loc
