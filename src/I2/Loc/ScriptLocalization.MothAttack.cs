/*
 * Supplies the MothAttack level's title and the lines of the bee queen, NinjaWasp and Rambee as
 * static properties, each a ScriptLocalization.Get call with a literal MothAttack/ key and
 * FixForRTL false.
 */
using I2.Loc;

namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static class MothAttack
		{
			public static string Title { get { return ScriptLocalization.Get("MothAttack/Title", FixForRTL:false); } }
		}

		/// <summary>
		/// OK here reads MothAttack/BeeQueen/OK, separate from Button/OK and
		/// HorentHood/BeeQueen/OK.
		/// </summary>
		public static class MothAttack_BeeQueen
		{
			public static string GetNectar { get { return ScriptLocalization.Get("MothAttack/BeeQueen/GetNectar", FixForRTL:false); } }
			public static string OK { get { return ScriptLocalization.Get("MothAttack/BeeQueen/OK", FixForRTL:false); } }
			/// <summary>
			/// The key MothAttack/BeeQueen/Wasteland is a dialog line, unrelated to the
			/// Wasteland/Title level name.
			/// </summary>
			public static string Wasteland { get { return ScriptLocalization.Get("MothAttack/BeeQueen/Wasteland", FixForRTL:false); } }
			public static string YouAreLiving { get { return ScriptLocalization.Get("MothAttack/BeeQueen/YouAreLiving", FixForRTL:false); } }
		}

		/// <summary>
		/// Hello, Queen and Thx are looked up under MothAttack/NinjaWasp; other Hello members, such
		/// as the one keyed Tutoral01/BeeQueen/Hello, read different terms.
		/// </summary>
		public static class MothAttack_NinjaWasp
		{
			public static string Hello { get { return ScriptLocalization.Get("MothAttack/NinjaWasp/Hello", FixForRTL:false); } }
			public static string ItsImportant { get { return ScriptLocalization.Get("MothAttack/NinjaWasp/ItsImportant", FixForRTL:false); } }
			public static string Queen { get { return ScriptLocalization.Get("MothAttack/NinjaWasp/Queen", FixForRTL:false); } }
			public static string Thx { get { return ScriptLocalization.Get("MothAttack/NinjaWasp/Thx", FixForRTL:false); } }
		}

		public static class MothAttack_Rambee
		{
			public static string WhatThehell { get { return ScriptLocalization.Get("MothAttack/Rambee/WhatThehell", FixForRTL:false); } }
			public static string Yeah { get { return ScriptLocalization.Get("MothAttack/Rambee/Yeah", FixForRTL:false); } }
		}
	}
} // I2.Loc
