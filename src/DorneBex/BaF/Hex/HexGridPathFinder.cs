/*
 * Builds a width-by-height grid of path nodes from a hex map, then answers blocking and
 * shortest-route queries against it. Forest and mountain tiles, and proxies whose target is a big
 * mountain, get a terrain block bit, and every node is then linked to its neighbours. Block flags
 * are bit masks: callers can set or clear bits per tile at run time, and a path query passes a
 * mask that is handed on to the search. Axial coordinates are converted to offset coordinates,
 * which index the array as [q, r]. The constructor must set the width and height before it builds
 * the graph, because the array size and every bounds check read them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Hex
{
    /// <summary>
    /// This is the implementation of IHexGridPathFinder for the HexGrid component 
    /// </summary>
    public class HexGridPathFinder : IHexGridPathFinder
    {

        /// <summary>
        /// Both stay -1 until the constructor runs, and every bounds check compares against them.
        /// </summary>
        int m_NodeGraphWidth = -1;
        int m_NodeGraphHeight = -1;

        /// <summary>
        /// Indexed [q, r] by offset coordinates, and null until CreateNodeGraphFromHexGrid has run.
        /// </summary>
        Tile[,] m_TileNodeGraph;

        public HexGridPathFinder(int in_NodeGraphWidth, int in_NodeGraphHeight, HexGrid in_HexGrid)
        {
            m_NodeGraphWidth = in_NodeGraphWidth;
            m_NodeGraphHeight = in_NodeGraphHeight;
            // Must follow the two size assignments, because the array is allocated from them.
            CreateNodeGraphFromHexGrid(in_HexGrid);
        }

        /// <summary>
        /// Add blockflags to manage the terrain (and thus it's walkability)
        /// </summary>
        /// <param name="in_Coords">The coords</param>
        /// <param name="in_BlockFlags">The BlockFlags</param>
        public void AddBlockFlags(AxialCoords in_Coords, int in_BlockFlags)
        {
            // The axial overloads only convert to offset coordinates and call the matching offset
            // overload.
            OffsetCoords onCoords = OffsetCoords.FromAxialCoords(in_Coords);
            AddBlockFlags(onCoords, in_BlockFlags);
        }

        /// <summary>
        /// Add block flags to manage the terrain (and thus it's walkability)
        /// </summary>
        /// <param name="in_Coords">The coords</param>
        /// <param name="in_BlockFlags">The BlockFlags</param>
        public void AddBlockFlags(OffsetCoords in_Coords, int in_BlockFlags)
        {
            // Coordinates outside the grid, or calls made before the graph exists, are silently
            // ignored; with a width of 10, q = 10 changes nothing.
            if (m_TileNodeGraph != null && in_Coords.q >= 0 && in_Coords.q < m_NodeGraphWidth && in_Coords.r >= 0 && in_Coords.r < m_NodeGraphHeight)
            {
                // OR adds the given bits and keeps the others, so 0b01 with 0b10 added gives 0b11.
                m_TileNodeGraph[in_Coords.q, in_Coords.r].BlockFlags |= in_BlockFlags;
            }
        }

        /// <summary>
        /// Remove block flags to manage the terrain (and thus it's walkability)
        /// </summary>
        /// <param name="in_Coords">The coords</param>
        /// <param name="in_BlockFlags">The BlockFlags</param>
        public void RemoveBlockFlags(AxialCoords in_Coords, int in_BlockFlags)
        {
            OffsetCoords onCoords = OffsetCoords.FromAxialCoords(in_Coords);
            RemoveBlockFlags(onCoords, in_BlockFlags);
        }


        /// <summary>
        /// Remove block flags to manage the terrain (and thus it's walkability)
        /// </summary>
        /// <param name="in_Coords">The coords</param>
        /// <param name="in_BlockFlags">The BlockFlags</param>
        public void RemoveBlockFlags(OffsetCoords in_Coords, int in_BlockFlags)
        {
            if (m_TileNodeGraph != null && in_Coords.q >= 0 && in_Coords.q < m_NodeGraphWidth && in_Coords.r >= 0 && in_Coords.r < m_NodeGraphHeight)
            {
                // AND with the complement clears only the given bits, so 0b11 with 0b01 removed
                // gives 0b10.
                m_TileNodeGraph[in_Coords.q, in_Coords.r].BlockFlags &= ~in_BlockFlags;
            }
        }

        /// <summary>
        /// Check if a tile is blocked
        /// </summary>
        /// <param name="in_Coords">The coords</param>
        /// <param name="in_BlockFlags">The BlockFlags</param>
        /// <returns>true if the tile is blocked and false otherwise</returns>
        public bool IsTileBlocked(AxialCoords in_Coords, int in_BlockFlags)
        {
            OffsetCoords onCoords = OffsetCoords.FromAxialCoords(in_Coords);
            return IsTileBlocked(onCoords, in_BlockFlags);
        }

        /// <summary>
        /// Check if a tile is blocked
        /// </summary>
        /// <param name="in_Coords">The coords</param>
        /// <param name="in_BlockFlags">The BlockFlags</param>
        /// <returns>true if the tile is blocked and false otherwise</returns>
        public bool IsTileBlocked(OffsetCoords in_Coords, int in_BlockFlags)
        {
            if (m_TileNodeGraph != null && in_Coords.q >= 0 && in_Coords.q < m_NodeGraphWidth && in_Coords.r >= 0 && in_Coords.r < m_NodeGraphHeight)
            {
                return m_TileNodeGraph[in_Coords.q, in_Coords.r].IsBlocked(in_BlockFlags);
            }
            // Tiles outside the grid are reported as not blocked.
            return false;
        }

        /// <summary>
        /// Create the node graph from the hex grid
        /// </summary>
        /// <param name="in_HexGrid">The Hex Grid</param>
        public void CreateNodeGraphFromHexGrid(HexGrid in_HexGrid)
        {
            // Rebuilding replaces the whole array, so any flags added before are lost.
            m_TileNodeGraph = new Tile[m_NodeGraphWidth, m_NodeGraphHeight];
            // Run from bottom to top
            for (int r = 0; r < m_NodeGraphHeight; r++)
            {
                // Run left to right
                for (int q = 0; q < m_NodeGraphWidth; q++)
                {
                    Tile tile = new Tile(q, r);
                    HexTile hexTile = in_HexGrid.GetHexTile(AxialCoords.FromOffsetCoords(new OffsetCoords(q, r)));
                    // A position with no hex tile still gets a node, with no terrain bit set.
                    if (hexTile != null)
                    {
                        // A proxy counts as blocked only when the target of its HexTileProxy
                        // component is a big mountain.
                        if (hexTile.hexTileType == HexTile.TileType.Forest ||
                         hexTile.hexTileType == HexTile.TileType.Mountain ||
                         hexTile.hexTileType == HexTile.TileType.MountainBig ||
                         hexTile.hexTileType == HexTile.TileType.PollutedForest ||
                         hexTile.hexTileType == HexTile.TileType.PollutedMountain ||
                         hexTile.hexTileType == HexTile.TileType.PollutedMountainBig ||
                         (hexTile.hexTileType == HexTile.TileType.Proxy && hexTile.GetComponent<HexTileProxy>().target.hexTileType == HexTile.TileType.MountainBig))
                        {
                            tile.BlockFlags |= BlockFlags.BLOCKED_BY_TERRAIN;
                        }
                    }
                    m_TileNodeGraph[q, r] = tile;
                }
            }

            // Neighbours are linked in a second pass, after every node is in the array that
            // FindNeighbours reads.
            List<Tile> tiles = AllNodes.ToList();
            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].FindNeighbours(m_TileNodeGraph);

            }
        }

        public Tile GetNode(AxialCoords in_AxialCoords)
        {
            // The zero axial coordinate gives null, so GetPath finds no route from or to it.
            if (in_AxialCoords != AxialCoords.zero)
            {
                OffsetCoords offsetCoords = OffsetCoords.FromAxialCoords(in_AxialCoords);
                // Out-of-range positions are clamped to the nearest edge; with a width of 10, q =
                // 14 becomes 9 and q = -2 becomes 0.
                offsetCoords.q = Mathf.Max(0, Mathf.Min(offsetCoords.q, m_NodeGraphWidth - 1));
                offsetCoords.r = Mathf.Max(0, Mathf.Min(offsetCoords.r, m_NodeGraphHeight - 1));

                return m_TileNodeGraph[offsetCoords.q, offsetCoords.r];
            }
            return null;
        }

        public List<Tile> GetPath(AxialCoords in_FromCoords, AxialCoords in_ToCoords, int in_BlockFlags)
        {
            Tile sourceNode = GetNode(in_FromCoords);
            Tile destinationNode = GetNode(in_ToCoords);
            if (sourceNode != null && destinationNode != null)
            {
                // Every step costs 1, so the cost of a route equals its number of steps.
                Func<Tile, Tile, double> distance = (Tile node1, Tile node2) => 1;

                // The estimate is the straight-line distance from a node's X/Y to the
                // destination's X/Y; for example, from (0,0) to (3,4) it is 5.
                Func<Tile, double> estimate = (t) => Math.Sqrt(Math.Pow(t.X - destinationNode.X, 2) + Math.Pow(t.Y - destinationNode.Y, 2));

                Path<Tile> path = PathFinder.FindPath(sourceNode, destinationNode, distance, estimate, in_BlockFlags);
                if (path != null)
                {
                    var result = path.ToList();
                    // Reverses the order in which the Path enumerates its tiles before the list is
                    // returned.
                    result.Reverse();
                    return result;
                }
            }
            // Also reached when either end maps to null or the search returns no path.
            return null;
        }

        #region private methods

        /// <summary>
        /// Iterates over all nodes in the grid
        /// </summary>
        /// <returns>A node in the grid</returns>
        private IEnumerable<Tile> AllNodes
        {
            get
            {
                // Walks x in the outer loop, which is a different order from the building loop;
                // only the order of neighbour linking depends on it.
                for (int x = 0; x < m_NodeGraphWidth; x++)
                {
                    for (int y = 0; y < m_NodeGraphHeight; y++)
                    {
                        yield return m_TileNodeGraph[x, y];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live array rather than a copy, so changes made through it affect later
        /// queries.
        /// </summary>
        public Tile[,] GetNodeGraph()
        {
            return m_TileNodeGraph;
        }
        #endregion
    }
}
