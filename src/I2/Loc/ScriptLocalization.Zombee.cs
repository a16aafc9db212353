/*
 * Supplies texts for the ZombeeForest and ZombeeHome levels, titles, dialog lines and task
 * prompts, each a static property that calls ScriptLocalization.Get with a literal key and
 * FixForRTL false. One class reads from the ZombeeHime category instead, so its term lies apart
 * from both level categories.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class ZombeeForest
		{
			public static string Title { get { return ScriptLocalization.Get("ZombeeForest/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Seven queen lines under ZombeeForest/Queen; OhNo is distinct from
		/// BorderToKindom/Queen/OhNoZombee.
		/// </summary>
		public static class ZombeeForest_Queen
		{
			public static string GoEast { get { return ScriptLocalization.Get("ZombeeForest/Queen/GoEast", FixForRTL:false); } }
			public static string HurryUp { get { return ScriptLocalization.Get("ZombeeForest/Queen/HurryUp", FixForRTL:false); } }
			public static string IDontBelieveThis { get { return ScriptLocalization.Get("ZombeeForest/Queen/IDontBelieveThis", FixForRTL:false); } }
			public static string NoOtherWay { get { return ScriptLocalization.Get("ZombeeForest/Queen/NoOtherWay", FixForRTL:false); } }
			public static string OhNo { get { return ScriptLocalization.Get("ZombeeForest/Queen/OhNo", FixForRTL:false); } }
			public static string PoorBee { get { return ScriptLocalization.Get("ZombeeForest/Queen/PoorBee", FixForRTL:false); } }
			public static string WhyDidOrNot { get { return ScriptLocalization.Get("ZombeeForest/Queen/WhyDidOrNot", FixForRTL:false); } }
		}

		public static class ZombeeForest_Task
		{
			/// <summary>
			/// NoInfectionAtEnd is the only task key under ZombeeForest/Task.
			/// </summary>
			public static string NoInfectionAtEnd { get { return ScriptLocalization.Get("ZombeeForest/Task/NoInfectionAtEnd", FixForRTL:false); } }
		}

		/// <summary>
		/// Four lines under ZombeeForest/Timmy; DontGoEast and the queen's GoEast are unrelated
		/// keys under different speakers.
		/// </summary>
		public static class ZombeeForest_Timmy
		{
			public static string DontGoEast { get { return ScriptLocalization.Get("ZombeeForest/Timmy/DontGoEast", FixForRTL:false); } }
			public static string GodBewareUs { get { return ScriptLocalization.Get("ZombeeForest/Timmy/GodBewareUs", FixForRTL:false); } }
			public static string MyFolk { get { return ScriptLocalization.Get("ZombeeForest/Timmy/MyFolk", FixForRTL:false); } }
			public static string MyOldHome { get { return ScriptLocalization.Get("ZombeeForest/Timmy/MyOldHome", FixForRTL:false); } }
		}

		/// <summary>
		/// Zombee lines; Hello here reads ZombeeForest/Zombee/Hello, and the lowercase hello in
		/// BorderToKindom_Zombee is a separate key.
		/// </summary>
		public static class ZombeeForest_Zombee
		{
			public static string Ha { get { return ScriptLocalization.Get("ZombeeForest/Zombee/Ha", FixForRTL:false); } }
			public static string HaHa { get { return ScriptLocalization.Get("ZombeeForest/Zombee/HaHa", FixForRTL:false); } }
			public static string Hello { get { return ScriptLocalization.Get("ZombeeForest/Zombee/Hello", FixForRTL:false); } }
			public static string WeDidIt { get { return ScriptLocalization.Get("ZombeeForest/Zombee/WeDidIt", FixForRTL:false); } }
		}

		/// <summary>
		/// The key begins ZombeeHime, so ZombeeHood is read from its own category, not from
		/// ZombeeHome; writing the key with ZombeeHome would look up a different term.
		/// </summary>
		public static class ZombeeHime_Bienstein
		{
			public static string ZombeeHood { get { return ScriptLocalization.Get("ZombeeHime/Bienstein/ZombeeHood", FixForRTL:false); } }
		}

		/// <summary>
		/// ZombeeHome/Title, the second level title here beside ZombeeForest/Title.
		/// </summary>
		public static class ZombeeHome
		{
			public static string Title { get { return ScriptLocalization.Get("ZombeeHome/Title", FixForRTL:false); } }
		}

		public static class ZombeeHome_BeeQueen
		{
			public static string DarkDay { get { return ScriptLocalization.Get("ZombeeHome/BeeQueen/DarkDay", FixForRTL:false); } }
			public static string DestroyIt { get { return ScriptLocalization.Get("ZombeeHome/BeeQueen/DestroyIt", FixForRTL:false); } }
		}

		public static class ZombeeHome_Bienstein
		{
			public static string WeDidIt { get { return ScriptLocalization.Get("ZombeeHome/Bienstein/WeDidIt", FixForRTL:false); } }
		}

		/// <summary>
		/// DestroyAllHoods is the only task key under ZombeeHome/Task, separate from
		/// BeeDay/Task/DestroyTheHive.
		/// </summary>
		public static class ZombeeHome_Task
		{
			public static string DestroyAllHoods { get { return ScriptLocalization.Get("ZombeeHome/Task/DestroyAllHoods", FixForRTL:false); } }
		}
	}
} // I2.Loc
