/*
 * Comparison kinds for validation: equal, not equal, greater or lower.
 */
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence{
	public enum ValidateFunction{
		Equal,
		NonEqual,
		Greater,
		Lower
	}
}
