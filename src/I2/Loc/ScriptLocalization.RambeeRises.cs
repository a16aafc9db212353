/*
 * Supplies the RambeeRises level's title and the lines of a hornet fighter, NinjaWasp, the queen
 * and Timmy, each a static property calling ScriptLocalization.Get with a literal RambeeRises/ key
 * and FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class RambeeRises
		{
			public static string Title { get { return ScriptLocalization.Get("RambeeRises/Title", FixForRTL:false); } }
		}

		public static class RambeeRises_HornetFighter
		{
			public static string CatchThemAll { get { return ScriptLocalization.Get("RambeeRises/HornetFighter/CatchThemAll", FixForRTL:false); } }
		}

		/// <summary>
		/// Two lines under RambeeRises/NinjaWasp; Im reads RambeeRises/NinjaWasp/Im, a term of its
		/// own.
		/// </summary>
		public static class RambeeRises_NinjaWasp
		{
			public static string Im { get { return ScriptLocalization.Get("RambeeRises/NinjaWasp/Im", FixForRTL:false); } }
			public static string TheNature { get { return ScriptLocalization.Get("RambeeRises/NinjaWasp/TheNature", FixForRTL:false); } }
		}

		/// <summary>
		/// The speaker segment is Queen here, not BeeQueen as in some other levels, so GoodLuck
		/// reads RambeeRises/Queen/GoodLuck.
		/// </summary>
		public static class RambeeRises_Queen
		{
			public static string AreYourSerious { get { return ScriptLocalization.Get("RambeeRises/Queen/AreYourSerious", FixForRTL:false); } }
			public static string GoodLuck { get { return ScriptLocalization.Get("RambeeRises/Queen/GoodLuck", FixForRTL:false); } }
			public static string RunBees { get { return ScriptLocalization.Get("RambeeRises/Queen/RunBees", FixForRTL:false); } }
		}

		/// <summary>
		/// Eight lines under RambeeRises/Timmy; Yeah, No and Thanks also occur as member names in
		/// other classes, such as MothAttack_Rambee.Yeah, Button.No and
		/// BorderToKindom_Queen.Thanks, but each reads a key carrying its own level and speaker.
		/// </summary>
		public static class RambeeRises_Timmy
		{
			public static string ImFailed { get { return ScriptLocalization.Get("RambeeRises/Timmy/ImFailed", FixForRTL:false); } }
			public static string ImRambee { get { return ScriptLocalization.Get("RambeeRises/Timmy/ImRambee", FixForRTL:false); } }
			public static string No { get { return ScriptLocalization.Get("RambeeRises/Timmy/No", FixForRTL:false); } }
			public static string Thanks { get { return ScriptLocalization.Get("RambeeRises/Timmy/Thanks", FixForRTL:false); } }
			public static string ThereAreTooMany { get { return ScriptLocalization.Get("RambeeRises/Timmy/ThereAreTooMany", FixForRTL:false); } }
			public static string WhatHappen { get { return ScriptLocalization.Get("RambeeRises/Timmy/WhatHappen", FixForRTL:false); } }
			public static string Yeah { get { return ScriptLocalization.Get("RambeeRises/Timmy/Yeah", FixForRTL:false); } }
			public static string YouCantPass { get { return ScriptLocalization.Get("RambeeRises/Timmy/YouCantPass", FixForRTL:false); } }
		}
	}
} // I2.Loc
