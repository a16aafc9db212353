/*
 * Supplies two bee queen lines whose keys begin with HorentHood, a category separate from
 * HornetHood, each read through ScriptLocalization.Get with FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class HorentHood_BeeQueen
		{
			public static string IsItAMistake { get { return ScriptLocalization.Get("HorentHood/BeeQueen/IsItAMistake", FixForRTL:false); } }
			public static string OK { get { return ScriptLocalization.Get("HorentHood/BeeQueen/OK", FixForRTL:false); } }
		}
	}
} // I2.Loc
