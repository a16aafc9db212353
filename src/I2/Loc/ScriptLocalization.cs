/*
 * Provides the Get lookup that every accessor in the partial class calls, plus a few terms whose
 * keys have no category.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Hands Term and FixForRTL unchanged to LocalizationManager.GetTermTranslation; the flag
		/// defaults to false, the value every accessor passes.
		/// </summary>
		public static string Get (string Term, bool FixForRTL = false)
		{
			return LocalizationManager.GetTermTranslation (Term, FixForRTL);
		}

		public static string Credits { get { return Get("Credits", FixForRTL:false); } }
		public static string PrivacyPolicy1 { get { return Get("PrivacyPolicy1", FixForRTL:false); } }
		public static string PrivacyPolicy2 { get { return Get("PrivacyPolicy2", FixForRTL:false); } }
		public static string PrivacyPolicy3 { get { return Get("PrivacyPolicy3", FixForRTL:false); } }
		public static string Screenshots { get { return Get("Screenshots", FixForRTL:false); } }
	}
} // I2.Loc
