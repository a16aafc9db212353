/*
 * Supplies tower texts: the tower names, each tower's description and upgrade names, the
 * description of each upgrade, and specialty labels. Each member is a static getter that passes a
 * literal Tower/ key to ScriptLocalization.Get with FixForRTL false. Keys nest up to four segments
 * deep, and a key can be a term in its own right and the prefix of deeper terms at once, which is
 * why names, upgrades and upgrade descriptions sit in different classes.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Names of the six towers, one segment below Tower; Tower.HeavyTower reads
		/// Tower/HeavyTower, while Tower_HeavyTower.Description reads Tower/HeavyTower/Description,
		/// a different term.
		/// </summary>
		public static class Tower
		{
			public static string BombardierBeetle { get { return ScriptLocalization.Get("Tower/BombardierBeetle", FixForRTL:false); } }
			public static string HeavyTower { get { return ScriptLocalization.Get("Tower/HeavyTower", FixForRTL:false); } }
			public static string MGTower { get { return ScriptLocalization.Get("Tower/MGTower", FixForRTL:false); } }
			public static string MineThrower { get { return ScriptLocalization.Get("Tower/MineThrower", FixForRTL:false); } }
			public static string SlowDown { get { return ScriptLocalization.Get("Tower/SlowDown", FixForRTL:false); } }
			public static string WatchTower { get { return ScriptLocalization.Get("Tower/WatchTower", FixForRTL:false); } }
		}

		/// <summary>
		/// Upgrade1 reads Tower/BombardierBeetle/Upgrade1, and
		/// Tower_BombardierBeetle_Upgrade1.Description reads that key plus /Description; the
		/// upgrade's name and its description are two entries fetched by two calls.
		/// </summary>
		public static class Tower_BombardierBeetle
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/BombardierBeetle/Description", FixForRTL:false); } }
			public static string Upgrade1 { get { return ScriptLocalization.Get("Tower/BombardierBeetle/Upgrade1", FixForRTL:false); } }
			public static string Upgrade2 { get { return ScriptLocalization.Get("Tower/BombardierBeetle/Upgrade2", FixForRTL:false); } }
		}

		/// <summary>
		/// The class name joins the first three key segments with underscores; Description supplies
		/// the fourth.
		/// </summary>
		public static class Tower_BombardierBeetle_Upgrade1
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/BombardierBeetle/Upgrade1/Description", FixForRTL:false); } }
		}

		/// <summary>
		/// Same shape as the Upgrade1 class above, with Upgrade2 as the third key segment.
		/// </summary>
		public static class Tower_BombardierBeetle_Upgrade2
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/BombardierBeetle/Upgrade2/Description", FixForRTL:false); } }
		}

		/// <summary>
		/// Same Description, Upgrade1 and Upgrade2 members as Tower_BombardierBeetle, with keys
		/// under Tower/HeavyTower.
		/// </summary>
		public static class Tower_HeavyTower
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/HeavyTower/Description", FixForRTL:false); } }
			public static string Upgrade1 { get { return ScriptLocalization.Get("Tower/HeavyTower/Upgrade1", FixForRTL:false); } }
			public static string Upgrade2 { get { return ScriptLocalization.Get("Tower/HeavyTower/Upgrade2", FixForRTL:false); } }
		}

		/// <summary>
		/// Worked mapping: Description reads Tower/HeavyTower/Upgrade1/Description.
		/// </summary>
		public static class Tower_HeavyTower_Upgrade1
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/HeavyTower/Upgrade1/Description", FixForRTL:false); } }
		}

		public static class Tower_HeavyTower_Upgrade2
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/HeavyTower/Upgrade2/Description", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys under Tower/MGTower, a segment used as it stands in both the class name and the
		/// key.
		/// </summary>
		public static class Tower_MGTower
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/MGTower/Description", FixForRTL:false); } }
			public static string Upgrade1 { get { return ScriptLocalization.Get("Tower/MGTower/Upgrade1", FixForRTL:false); } }
			public static string Upgrade2 { get { return ScriptLocalization.Get("Tower/MGTower/Upgrade2", FixForRTL:false); } }
		}

		public static class Tower_MGTower_Upgrade1
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/MGTower/Upgrade1/Description", FixForRTL:false); } }
		}

		public static class Tower_MGTower_Upgrade2
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/MGTower/Upgrade2/Description", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys under Tower/MineThrower; NewTechHint/MineThrower is a separate hint term.
		/// </summary>
		public static class Tower_MineThrower
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/MineThrower/Description", FixForRTL:false); } }
			public static string Upgrade1 { get { return ScriptLocalization.Get("Tower/MineThrower/Upgrade1", FixForRTL:false); } }
			public static string Upgrade2 { get { return ScriptLocalization.Get("Tower/MineThrower/Upgrade2", FixForRTL:false); } }
		}

		public static class Tower_MineThrower_Upgrade1
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/MineThrower/Upgrade1/Description", FixForRTL:false); } }
		}

		public static class Tower_MineThrower_Upgrade2
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/MineThrower/Upgrade2/Description", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys under Tower/SlowDown; NewTechHint/SlowDownTower and Tower/Specialty/SlowDownEnemy
		/// are separate terms with different last segments.
		/// </summary>
		public static class Tower_SlowDown
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/SlowDown/Description", FixForRTL:false); } }
			public static string Upgrade1 { get { return ScriptLocalization.Get("Tower/SlowDown/Upgrade1", FixForRTL:false); } }
			public static string Upgrade2 { get { return ScriptLocalization.Get("Tower/SlowDown/Upgrade2", FixForRTL:false); } }
		}

		public static class Tower_SlowDown_Upgrade1
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/SlowDown/Upgrade1/Description", FixForRTL:false); } }
		}

		public static class Tower_SlowDown_Upgrade2
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/SlowDown/Upgrade2/Description", FixForRTL:false); } }
		}

		/// <summary>
		/// Specialty labels read from Tower/Specialty; Stun here is distinct from
		/// Help/TowerAttributes/Stun, and none of these keys overlap Enemy/Specialty.
		/// </summary>
		public static class Tower_Specialty
		{
			public static string BoostDamage { get { return ScriptLocalization.Get("Tower/Specialty/BoostDamage", FixForRTL:false); } }
			public static string BoostRange { get { return ScriptLocalization.Get("Tower/Specialty/BoostRange", FixForRTL:false); } }
			public static string BurnArmor { get { return ScriptLocalization.Get("Tower/Specialty/BurnArmor", FixForRTL:false); } }
			public static string PoisonEnemy { get { return ScriptLocalization.Get("Tower/Specialty/PoisonEnemy", FixForRTL:false); } }
			public static string ShowHiddenEnemy { get { return ScriptLocalization.Get("Tower/Specialty/ShowHiddenEnemy", FixForRTL:false); } }
			public static string SlowDownEnemy { get { return ScriptLocalization.Get("Tower/Specialty/SlowDownEnemy", FixForRTL:false); } }
			public static string Stun { get { return ScriptLocalization.Get("Tower/Specialty/Stun", FixForRTL:false); } }
		}

		/// <summary>
		/// Last of the six tower classes with the Description, Upgrade1 and Upgrade2 shape, keyed
		/// under Tower/WatchTower.
		/// </summary>
		public static class Tower_WatchTower
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/WatchTower/Description", FixForRTL:false); } }
			public static string Upgrade1 { get { return ScriptLocalization.Get("Tower/WatchTower/Upgrade1", FixForRTL:false); } }
			public static string Upgrade2 { get { return ScriptLocalization.Get("Tower/WatchTower/Upgrade2", FixForRTL:false); } }
		}

		public static class Tower_WatchTower_Upgrade1
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/WatchTower/Upgrade1/Description", FixForRTL:false); } }
		}

		/// <summary>
		/// Worked mapping: Description reads Tower/WatchTower/Upgrade2/Description.
		/// </summary>
		public static class Tower_WatchTower_Upgrade2
		{
			public static string Description { get { return ScriptLocalization.Get("Tower/WatchTower/Upgrade2/Description", FixForRTL:false); } }
		}
	}
} // I2.Loc
