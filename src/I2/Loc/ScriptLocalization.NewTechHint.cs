/*
 * Supplies hint texts under NewTechHint, one static property per key, each read through
 * ScriptLocalization.Get with FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Several members share names with Tower members, such as HeavyTower, but read NewTechHint
		/// keys and are separate terms; GoToResearch, PermanentUpgrades and SlowDownTower have no
		/// Tower member of the same name.
		/// </summary>
		public static class NewTechHint
		{
			public static string BombardierBeetle { get { return ScriptLocalization.Get("NewTechHint/BombardierBeetle", FixForRTL:false); } }
			public static string GoToResearch { get { return ScriptLocalization.Get("NewTechHint/GoToResearch", FixForRTL:false); } }
			public static string HeavyTower { get { return ScriptLocalization.Get("NewTechHint/HeavyTower", FixForRTL:false); } }
			public static string MineThrower { get { return ScriptLocalization.Get("NewTechHint/MineThrower", FixForRTL:false); } }
			public static string PermanentUpgrades { get { return ScriptLocalization.Get("NewTechHint/PermanentUpgrades", FixForRTL:false); } }
			public static string SlowDownTower { get { return ScriptLocalization.Get("NewTechHint/SlowDownTower", FixForRTL:false); } }
			public static string WatchTower { get { return ScriptLocalization.Get("NewTechHint/WatchTower", FixForRTL:false); } }
		}
	}
} // I2.Loc
