/*
 * Supplies the HornetHood level title and single lines from several speakers, each a static
 * property that looks up a literal HornetHood/ key via ScriptLocalization.Get with FixForRTL
 * false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class HornetHood
		{
			public static string Title { get { return ScriptLocalization.Get("HornetHood/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Holds only BeAware; the queen lines IsItAMistake and OK read HorentHood keys and are
		/// reached through HorentHood_BeeQueen instead.
		/// </summary>
		public static class HornetHood_BeeQueen
		{
			public static string BeAware { get { return ScriptLocalization.Get("HornetHood/BeeQueen/BeAware", FixForRTL:false); } }
		}

		public static class HornetHood_Bienstein
		{
			public static string Tower { get { return ScriptLocalization.Get("HornetHood/Bienstein/Tower", FixForRTL:false); } }
		}

		public static class HornetHood_Rambee
		{
			public static string IHaveMuchTimeSpend { get { return ScriptLocalization.Get("HornetHood/Rambee/IHaveMuchTimeSpend", FixForRTL:false); } }
			public static string WastelandSoon { get { return ScriptLocalization.Get("HornetHood/Rambee/WastelandSoon", FixForRTL:false); } }
		}

		public static class HornetHood_Thief
		{
			public static string OurWood { get { return ScriptLocalization.Get("HornetHood/Thief/OurWood", FixForRTL:false); } }
		}
	}
} // I2.Loc
