using UnityEngine;

using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.BaF.UI;


namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel14 : SpecialTaskBase
	{

		// Counter for pollinations
		private int m_NectarPollinationCount;

		// Serialized variables
		//	- Setup in the editor
		//------------------------------
		/* Target pollination amount */
		[SerializeField]
		private int m_TargetPollinationCount = 37;


		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			// Add event listeners
			PollinateNeighbor.OnPollinate -= HandlePollination;
			PollinateNeighbor.OnPollinate += HandlePollination;

			// Unregister and register callback event
			BuildTowerButton.OnTowerBuiltOnHexTile -= HandleTowerBuild;
			BuildTowerButton.OnTowerBuiltOnHexTile += HandleTowerBuild;
		}

		/// <summary>
		/// Unregister callbacks.
		/// </summary>
		private void OnDestroy ()
		{
			PollinateNeighbor.OnPollinate -= HandlePollination;

			BuildTowerButton.OnTowerBuiltOnHexTile -= HandleTowerBuild;
		}

		#endregion MONO

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		protected void HandlePollination (HexTile in_Tile)
		{
			// Add every pollination to the counter
			m_NectarPollinationCount++;
		}

		/// <summary>
		/// Handles the build tower event.
		/// Counts down target count if tower is built
		/// on a desert hex tile.
		/// </summary>
		/// <param name="in_Tower">In_ tower.</param>
		/// <param name="in_HexTile">In_ hex tile.</param>
		protected void HandleTowerBuild (Building in_Tower, HexTile in_HexTile)
		{
			if (in_HexTile.hexTileType != HexTile.TileType.Desert)
				return;

			m_TargetPollinationCount--;
		}

		#endregion

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return m_NectarPollinationCount >= m_TargetPollinationCount;
		}

		#endregion

	}

}
