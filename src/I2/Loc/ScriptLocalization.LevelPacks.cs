/*
 * Supplies level pack texts, an unlock prompt and a pack's title, subtitle and description, each
 * fetched by ScriptLocalization.Get with FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class LevelPacks
		{
			public static string UnlockLevelPack { get { return ScriptLocalization.Get("LevelPacks/UnlockLevelPack", FixForRTL:false); } }
		}

		/// <summary>
		/// Keys sit under LevelPacks/Pack1; nothing here takes a pack number, so another pack would
		/// need its own class and terms.
		/// </summary>
		public static class LevelPacks_Pack1
		{
			public static string Description { get { return ScriptLocalization.Get("LevelPacks/Pack1/Description", FixForRTL:false); } }
			public static string Subtitle { get { return ScriptLocalization.Get("LevelPacks/Pack1/Subtitle", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("LevelPacks/Pack1/Title", FixForRTL:false); } }
		}
	}
} // I2.Loc
