/*
 * Supplies the BeeDay level's title, speaker lines and task text as read-only static properties in
 * nested classes of the shared partial ScriptLocalization class. Each getter passes a fixed key to
 * ScriptLocalization.Get, which hands it to LocalizationManager.GetTermTranslation, so the text is
 * fetched on every read and follows whatever language is current at that moment. Class and
 * property names copy the key with its slashes turned into underscores, and every getter passes
 * FixForRTL as false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Holds the one term at the BeeDay level itself; BeeDay/Title has only two segments, so it
		/// sits outside every speaker group.
		/// </summary>
		public static class BeeDay
		{
			public static string Title { get { return ScriptLocalization.Get("BeeDay/Title", FixForRTL:false); } }
		}

		public static class BeeDay_BeeQueen
		{
			public static string ANewHome { get { return ScriptLocalization.Get("BeeDay/BeeQueen/ANewHome", FixForRTL:false); } }
			public static string HealTheQueen { get { return ScriptLocalization.Get("BeeDay/BeeQueen/HealTheQueen", FixForRTL:false); } }
			public static string HereWeAre { get { return ScriptLocalization.Get("BeeDay/BeeQueen/HereWeAre", FixForRTL:false); } }
			public static string IsSheDead { get { return ScriptLocalization.Get("BeeDay/BeeQueen/IsSheDead", FixForRTL:false); } }
			public static string Seriously { get { return ScriptLocalization.Get("BeeDay/BeeQueen/Seriously", FixForRTL:false); } }
			public static string ShesComming { get { return ScriptLocalization.Get("BeeDay/BeeQueen/ShesComming", FixForRTL:false); } }
			public static string SoItIs { get { return ScriptLocalization.Get("BeeDay/BeeQueen/SoItIs", FixForRTL:false); } }
		}

		public static class BeeDay_Bienstein
		{
			public static string Yeah { get { return ScriptLocalization.Get("BeeDay/Bienstein/Yeah", FixForRTL:false); } }
			public static string Yeah2 { get { return ScriptLocalization.Get("BeeDay/Bienstein/Yeah2", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys start with BeeDay/HornetQueen; the property ItHelps_Not reads the term ItHelps!Not,
		/// because an exclamation mark cannot appear in a C# identifier while the key string keeps
		/// it.
		/// </summary>
		public static class BeeDay_HornetQueen
		{
			public static string Arg { get { return ScriptLocalization.Get("BeeDay/HornetQueen/Arg", FixForRTL:false); } }
			public static string ItHelps_Not { get { return ScriptLocalization.Get("BeeDay/HornetQueen/ItHelps!Not", FixForRTL:false); } }
			public static string YouWillDie { get { return ScriptLocalization.Get("BeeDay/HornetQueen/YouWillDie", FixForRTL:false); } }
		}

		/// <summary>
		/// Reads BeeDay/QueenHornette, a category apart from BeeDay/HornetQueen above, so a term
		/// stored under one is not reached through the other.
		/// </summary>
		public static class BeeDay_QueenHornette
		{
			public static string Pa { get { return ScriptLocalization.Get("BeeDay/QueenHornette/Pa", FixForRTL:false); } }
		}

		public static class BeeDay_Rambee
		{
			public static string WeHaveToFight { get { return ScriptLocalization.Get("BeeDay/Rambee/WeHaveToFight", FixForRTL:false); } }
		}

		public static class BeeDay_Scorpion
		{
			public static string ItsDone { get { return ScriptLocalization.Get("BeeDay/Scorpion/ItsDone", FixForRTL:false); } }
		}

		public static class BeeDay_Task
		{
			public static string DestroyTheHive { get { return ScriptLocalization.Get("BeeDay/Task/DestroyTheHive", FixForRTL:false); } }
		}
	}
} // I2.Loc
