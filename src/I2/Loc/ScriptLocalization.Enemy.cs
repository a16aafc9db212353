/*
 * Supplies the names, descriptions and specialty labels of enemy types as static properties in
 * nested classes of ScriptLocalization. Each getter sends a literal Enemy/ key to
 * ScriptLocalization.Get with FixForRTL false, so the text is looked up at the moment it is read.
 * Apart from Enemy_Specialty, every class has the same two members, Description and Name, each
 * fetched by its own lookup.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Worked mapping: Enemy_BeeWolf.Name reads Enemy/BeeWolf/Name; a further enemy needs a
		/// class of this shape plus both terms under Enemy/ followed by the enemy's name.
		/// </summary>
		public static class Enemy_BeeWolf
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/BeeWolf/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/BeeWolf/Name", FixForRTL:false); } }
		}

		public static class Enemy_CrabSpider
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/CrabSpider/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/CrabSpider/Name", FixForRTL:false); } }
		}

		public static class Enemy_Flea
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/Flea/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/Flea/Name", FixForRTL:false); } }
		}

		/// <summary>
		/// Enemy/HornetFighter is a category of its own; dialog classes such as
		/// Desert_HornetFighter or RambeeRises_HornetFighter read keys under their level instead,
		/// so the shared name shares no terms.
		/// </summary>
		public static class Enemy_HornetFighter
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/HornetFighter/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/HornetFighter/Name", FixForRTL:false); } }
		}

		public static class Enemy_HornetQueen
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/HornetQueen/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/HornetQueen/Name", FixForRTL:false); } }
		}

		public static class Enemy_HornetSoldier
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/HornetSoldier/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/HornetSoldier/Name", FixForRTL:false); } }
		}

		public static class Enemy_HornetThief
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/HornetThief/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/HornetThief/Name", FixForRTL:false); } }
		}

		/// <summary>
		/// Enemy/InfestedBee terms are independent of the infection texts under Enemy/Specialty and
		/// Help/HowToPlay/Infection.
		/// </summary>
		public static class Enemy_InfestedBee
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/InfestedBee/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/InfestedBee/Name", FixForRTL:false); } }
		}

		public static class Enemy_RhinoBeetle
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/RhinoBeetle/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/RhinoBeetle/Name", FixForRTL:false); } }
		}

		/// <summary>
		/// Breaks the Name and Description pattern: its seven members are labels keyed directly
		/// under Enemy/Specialty, separate from the Tower/Specialty labels, and Speed here is a
		/// different term from Help/EnemyAttributes/Speed.
		/// </summary>
		public static class Enemy_Specialty
		{
			public static string Cloaked { get { return ScriptLocalization.Get("Enemy/Specialty/Cloaked", FixForRTL:false); } }
			public static string Horde { get { return ScriptLocalization.Get("Enemy/Specialty/Horde", FixForRTL:false); } }
			public static string Infection { get { return ScriptLocalization.Get("Enemy/Specialty/Infection", FixForRTL:false); } }
			public static string NoPath { get { return ScriptLocalization.Get("Enemy/Specialty/NoPath", FixForRTL:false); } }
			public static string Speed { get { return ScriptLocalization.Get("Enemy/Specialty/Speed", FixForRTL:false); } }
			public static string Spider { get { return ScriptLocalization.Get("Enemy/Specialty/Spider", FixForRTL:false); } }
			public static string StealsMore { get { return ScriptLocalization.Get("Enemy/Specialty/StealsMore", FixForRTL:false); } }
		}

		public static class Enemy_WaxMoth
		{
			public static string Description { get { return ScriptLocalization.Get("Enemy/WaxMoth/Description", FixForRTL:false); } }
			public static string Name { get { return ScriptLocalization.Get("Enemy/WaxMoth/Name", FixForRTL:false); } }
		}
	}
} // I2.Loc
