/*
 * Contract for a hex-grid path finder whose tiles carry block flags. Callers add or remove flags
 * on a tile by axial or offset coordinates and test whether it is blocked for a flag mask. They
 * can also read the node graph and request a tile path between axial coordinates under a mask.
 */
using UnityEngine;
using DorneBex.Utils.PathFinding;
using DorneBex.Utils;
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Hex{
	public interface IHexGridPathFinder{
		void AddBlockFlags(AxialCoords in_Coords, int in_BlockFlags);
		void AddBlockFlags(OffsetCoords in_Coords, int in_BlockFlags);
		Tile GetNode(AxialCoords in_AxialCoords);
		Tile[,] GetNodeGraph();
		List<Tile> GetPath(AxialCoords in_FromCoords, AxialCoords in_ToCoords, int in_BlockFlags);
		bool IsTileBlocked(AxialCoords in_Coords, int in_BlockFlags);
		bool IsTileBlocked(OffsetCoords in_Coords, int in_BlockFlags);
		void RemoveBlockFlags(AxialCoords in_Coords, int in_BlockFlags);
		void RemoveBlockFlags(OffsetCoords in_Coords, int in_BlockFlags);
	}
}
