/*
 * Holds a target hex in axial coordinates with a float time delta, serializable as a single value.
 */
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Game{
	/*
	 * Used for handing pesticide information from storage
	 */
	[System.Serializable]
	public struct PesticideData{
		public AxialCoords targetCoords;
		public float deltaTime;
	}
}
