/*
 * Supplies help-screen texts: labels for enemy and tower attributes and a set of how-to-play
 * topics, each a static property calling ScriptLocalization.Get with a literal Help/ key and
 * FixForRTL false. The how-to-play keys have four segments, so their class names join three
 * segments with underscores and the property supplies the fourth. Nothing is cached here; every
 * read is a new lookup in the current language.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Speed here reads Help/EnemyAttributes/Speed and is a different term from
		/// Enemy/Specialty/Speed.
		/// </summary>
		public static class Help_EnemyAttributes
		{
			public static string Healthpoints { get { return ScriptLocalization.Get("Help/EnemyAttributes/Healthpoints", FixForRTL:false); } }
			public static string Speed { get { return ScriptLocalization.Get("Help/EnemyAttributes/Speed", FixForRTL:false); } }
			public static string Steals { get { return ScriptLocalization.Get("Help/EnemyAttributes/Steals", FixForRTL:false); } }
		}

		/// <summary>
		/// Worked mapping: Title reads Help/HowToPlay/Attack/Title. Every Help_HowToPlay_ class has
		/// the same Text and Title pair, so a topic's heading and body come from two separate
		/// lookups.
		/// </summary>
		public static class Help_HowToPlay_Attack
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/Attack/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/Attack/Title", FixForRTL:false); } }
		}

		public static class Help_HowToPlay_Controls
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/Controls/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/Controls/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// HoneyDew and HoneyPots are distinct topic segments, so their Text and Title terms never
		/// overlap.
		/// </summary>
		public static class Help_HowToPlay_HoneyDew
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/HoneyDew/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/HoneyDew/Title", FixForRTL:false); } }
		}

		public static class Help_HowToPlay_HoneyPots
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/HoneyPots/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/HoneyPots/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Help/HowToPlay/Infection is separate from Enemy/Specialty/Infection and
		/// BorderToKindom/Queen/Infection; a change to one translation leaves the others as they
		/// are.
		/// </summary>
		public static class Help_HowToPlay_Infection
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/Infection/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/Infection/Title", FixForRTL:false); } }
		}

		public static class Help_HowToPlay_Nectar
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/Nectar/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/Nectar/Title", FixForRTL:false); } }
		}

		public static class Help_HowToPlay_Pollen
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/Pollen/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/Pollen/Title", FixForRTL:false); } }
		}

		public static class Help_HowToPlay_Pollination
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/Pollination/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/Pollination/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Help/HowToPlay/Towers is a topic key and shares no entries with the Tower/ category that
		/// names the towers themselves.
		/// </summary>
		public static class Help_HowToPlay_Towers
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/Towers/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/Towers/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// The WaterBoost topic is independent of PermanentUgrades/WaterBoostDuration and
		/// Desert/Queen/Waterboost, each read by its own key.
		/// </summary>
		public static class Help_HowToPlay_WaterBoost
		{
			public static string Text { get { return ScriptLocalization.Get("Help/HowToPlay/WaterBoost/Text", FixForRTL:false); } }
			public static string Title { get { return ScriptLocalization.Get("Help/HowToPlay/WaterBoost/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// Thirteen tower stat labels in alphabetical member order; Stun and the Boost labels here
		/// read Help/TowerAttributes keys and are not the Tower/Specialty terms Stun, BoostDamage
		/// and BoostRange.
		/// </summary>
		public static class Help_TowerAttributes
		{
			public static string Damage { get { return ScriptLocalization.Get("Help/TowerAttributes/Damage", FixForRTL:false); } }
			public static string DamageBoost { get { return ScriptLocalization.Get("Help/TowerAttributes/DamageBoost", FixForRTL:false); } }
			public static string DamageDuration { get { return ScriptLocalization.Get("Help/TowerAttributes/DamageDuration", FixForRTL:false); } }
			public static string DamageOverTime { get { return ScriptLocalization.Get("Help/TowerAttributes/DamageOverTime", FixForRTL:false); } }
			public static string DamageRadius { get { return ScriptLocalization.Get("Help/TowerAttributes/DamageRadius", FixForRTL:false); } }
			public static string EffectDuration { get { return ScriptLocalization.Get("Help/TowerAttributes/EffectDuration", FixForRTL:false); } }
			public static string Fire { get { return ScriptLocalization.Get("Help/TowerAttributes/Fire", FixForRTL:false); } }
			public static string FireRate { get { return ScriptLocalization.Get("Help/TowerAttributes/FireRate", FixForRTL:false); } }
			public static string Poison { get { return ScriptLocalization.Get("Help/TowerAttributes/Poison", FixForRTL:false); } }
			public static string Range { get { return ScriptLocalization.Get("Help/TowerAttributes/Range", FixForRTL:false); } }
			public static string RangeBoost { get { return ScriptLocalization.Get("Help/TowerAttributes/RangeBoost", FixForRTL:false); } }
			public static string SlowDown { get { return ScriptLocalization.Get("Help/TowerAttributes/SlowDown", FixForRTL:false); } }
			public static string Stun { get { return ScriptLocalization.Get("Help/TowerAttributes/Stun", FixForRTL:false); } }
		}
	}
} // I2.Loc
