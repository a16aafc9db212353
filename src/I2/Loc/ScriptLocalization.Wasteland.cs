/*
 * Supplies texts for two Wasteland categories: the level title and lines under Wasteland, and a
 * further dialog set under Wasteland2. Each member is a static property that calls
 * ScriptLocalization.Get with a literal key and FixForRTL false, so the category spelled in the
 * key, not the class name, decides which term is read.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class Wasteland
		{
			public static string Title { get { return ScriptLocalization.Get("Wasteland/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Five queen lines; ThatsTheReason here reads Wasteland/BeeQueen/ThatsTheReason, a term
		/// separate from the one of the same name under Wasteland2.
		/// </summary>
		public static class Wasteland_BeeQueen
		{
			public static string ItsWasted { get { return ScriptLocalization.Get("Wasteland/BeeQueen/ItsWasted", FixForRTL:false); } }
			public static string ShowIt { get { return ScriptLocalization.Get("Wasteland/BeeQueen/ShowIt", FixForRTL:false); } }
			public static string ThatsTheReason { get { return ScriptLocalization.Get("Wasteland/BeeQueen/ThatsTheReason", FixForRTL:false); } }
			public static string WhatAreWeDoingHere { get { return ScriptLocalization.Get("Wasteland/BeeQueen/WhatAreWeDoingHere", FixForRTL:false); } }
			public static string WhatHappenHere { get { return ScriptLocalization.Get("Wasteland/BeeQueen/WhatHappenHere", FixForRTL:false); } }
		}

		/// <summary>
		/// Three NinjaWasp lines; Wait reads Wasteland/NinjaWasp/Wait.
		/// </summary>
		public static class Wasteland_NinjaWasp
		{
			public static string AskYourself { get { return ScriptLocalization.Get("Wasteland/NinjaWasp/AskYourself", FixForRTL:false); } }
			public static string NotOnlyThis { get { return ScriptLocalization.Get("Wasteland/NinjaWasp/NotOnlyThis", FixForRTL:false); } }
			public static string Wait { get { return ScriptLocalization.Get("Wasteland/NinjaWasp/Wait", FixForRTL:false); } }
		}

		/// <summary>
		/// One Rambee line, Wasteland/Rambee/WeWillMakeIt.
		/// </summary>
		public static class Wasteland_Rambee
		{
			public static string WeWillMakeIt { get { return ScriptLocalization.Get("Wasteland/Rambee/WeWillMakeIt", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys begin Wasteland2, a category apart from Wasteland above; ThatsTheReason exists in
		/// both, and the two members read different terms.
		/// </summary>
		public static class Wasteland2_BeeQueen
		{
			public static string LetsDoOt { get { return ScriptLocalization.Get("Wasteland2/BeeQueen/LetsDoOt", FixForRTL:false); } }
			/// <summary>
			/// Rambee here is a queen line keyed Wasteland2/BeeQueen/Rambee; it is not connected to
			/// the Wasteland2_Rambee class below.
			/// </summary>
			public static string Rambee { get { return ScriptLocalization.Get("Wasteland2/BeeQueen/Rambee", FixForRTL:false); } }
			public static string ThatsTheReason { get { return ScriptLocalization.Get("Wasteland2/BeeQueen/ThatsTheReason", FixForRTL:false); } }
			public static string WeMustHelpHer { get { return ScriptLocalization.Get("Wasteland2/BeeQueen/WeMustHelpHer", FixForRTL:false); } }
			public static string WhatDoesYouThink { get { return ScriptLocalization.Get("Wasteland2/BeeQueen/WhatDoesYouThink", FixForRTL:false); } }
			public static string WhatIsThePlan { get { return ScriptLocalization.Get("Wasteland2/BeeQueen/WhatIsThePlan", FixForRTL:false); } }
			public static string YouGetTheTime { get { return ScriptLocalization.Get("Wasteland2/BeeQueen/YouGetTheTime", FixForRTL:false); } }
		}

		/// <summary>
		/// IGotIt and WeGotIt are two distinct terms under Wasteland2/Bienstein.
		/// </summary>
		public static class Wasteland2_Bienstein
		{
			public static string IGotIt { get { return ScriptLocalization.Get("Wasteland2/Bienstein/IGotIt", FixForRTL:false); } }
			public static string WeGotIt { get { return ScriptLocalization.Get("Wasteland2/Bienstein/WeGotIt", FixForRTL:false); } }
		}

		/// <summary>
		/// WeAreThere and WeAreThere2 are separate keys; the second is not derived from the first.
		/// </summary>
		public static class Wasteland2_NinjaWasp
		{
			public static string WeAreThere { get { return ScriptLocalization.Get("Wasteland2/NinjaWasp/WeAreThere", FixForRTL:false); } }
			public static string WeAreThere2 { get { return ScriptLocalization.Get("Wasteland2/NinjaWasp/WeAreThere2", FixForRTL:false); } }
			public static string Yes { get { return ScriptLocalization.Get("Wasteland2/NinjaWasp/Yes", FixForRTL:false); } }
		}

		/// <summary>
		/// Four Rambee lines under Wasteland2/Rambee, in alphabetical member order.
		/// </summary>
		public static class Wasteland2_Rambee
		{
			public static string GoodBy { get { return ScriptLocalization.Get("Wasteland2/Rambee/GoodBy", FixForRTL:false); } }
			public static string IScouted { get { return ScriptLocalization.Get("Wasteland2/Rambee/IScouted", FixForRTL:false); } }
			public static string ItsDangerous { get { return ScriptLocalization.Get("Wasteland2/Rambee/ItsDangerous", FixForRTL:false); } }
			public static string WeMustSplit { get { return ScriptLocalization.Get("Wasteland2/Rambee/WeMustSplit", FixForRTL:false); } }
		}
	}
} // I2.Loc
