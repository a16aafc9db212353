/*
 * Supplies common button captions as static properties that each look up a Button/ key through
 * ScriptLocalization.Get with FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		/// <summary>
		/// Yes and No here read Button/Yes and Button/No, separate from dialog lines named Yes or
		/// No elsewhere, such as RambeeRises/Timmy/No.
		/// </summary>
		public static class Button
		{
			public static string Cancel { get { return ScriptLocalization.Get("Button/Cancel", FixForRTL:false); } }
			public static string No { get { return ScriptLocalization.Get("Button/No", FixForRTL:false); } }
			public static string OK { get { return ScriptLocalization.Get("Button/OK", FixForRTL:false); } }
			public static string Purchase { get { return ScriptLocalization.Get("Button/Purchase", FixForRTL:false); } }
			public static string Unlock { get { return ScriptLocalization.Get("Button/Unlock", FixForRTL:false); } }
			public static string Yes { get { return ScriptLocalization.Get("Button/Yes", FixForRTL:false); } }
		}
	}
} // I2.Loc
