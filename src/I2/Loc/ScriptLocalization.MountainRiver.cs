/*
 * Supplies the MountainRiver dialog lines of the bee queen, Bienstein, the hornet queen and Rambee
 * as static properties, each calling ScriptLocalization.Get with a literal MountainRiver/ key and
 * FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Five queen lines; WeDidIt reads MountainRiver/BeeQueen/WeDidIt and is distinct from the
		/// WeDidIt members under TheRiver, ZombeeForest and ZombeeHome.
		/// </summary>
		public static class MountainRiver_BeeQueen
		{
			public static string GodTHX { get { return ScriptLocalization.Get("MountainRiver/BeeQueen/GodTHX", FixForRTL:false); } }
			public static string Island { get { return ScriptLocalization.Get("MountainRiver/BeeQueen/Island", FixForRTL:false); } }
			public static string LetsGo { get { return ScriptLocalization.Get("MountainRiver/BeeQueen/LetsGo", FixForRTL:false); } }
			public static string ProtectTheIsland { get { return ScriptLocalization.Get("MountainRiver/BeeQueen/ProtectTheIsland", FixForRTL:false); } }
			public static string WeDidIt { get { return ScriptLocalization.Get("MountainRiver/BeeQueen/WeDidIt", FixForRTL:false); } }
		}

		public static class MountainRiver_Bienstein
		{
			public static string Scouts { get { return ScriptLocalization.Get("MountainRiver/Bienstein/Scouts", FixForRTL:false); } }
		}

		/// <summary>
		/// The category is MountainRiver/HornetQueen, unrelated to Enemy/HornetQueen.
		/// </summary>
		public static class MountainRiver_HornetQueen
		{
			public static string LittleQueen { get { return ScriptLocalization.Get("MountainRiver/HornetQueen/LittleQueen", FixForRTL:false); } }
		}

		/// <summary>
		/// Two lines under MountainRiver/Rambee, each its own term.
		/// </summary>
		public static class MountainRiver_Rambee
		{
			public static string ImBack { get { return ScriptLocalization.Get("MountainRiver/Rambee/ImBack", FixForRTL:false); } }
			public static string WeHaveNotTime { get { return ScriptLocalization.Get("MountainRiver/Rambee/WeHaveNotTime", FixForRTL:false); } }
		}
	}
} // I2.Loc
