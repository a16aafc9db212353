/*
 * Supplies the HornetQueenStrikesBack/Title term; dialog lines use the separate
 * TheHornetQueenStrikesBack category.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class HornetQueenStrikesBack
		{
			public static string Title { get { return ScriptLocalization.Get("HornetQueenStrikesBack/Title", FixForRTL:false); } }
		}
	}
} // I2.Loc
