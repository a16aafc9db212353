/*
 * Supplies the MountainSea level title by looking up MountainSea/Title through
 * ScriptLocalization.Get on each read.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class MountainSea
		{
			public static string Title { get { return ScriptLocalization.Get("MountainSea/Title", FixForRTL:false); } }
		}
	}
} // I2.Loc
