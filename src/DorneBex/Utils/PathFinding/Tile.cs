/*
 * Pathfinding node for one hex cell. FindNeighbours collects the in-bounds cells around it from a
 * board array once, and Neighbours then filters them by a block mask on each query. Equality and
 * hashing follow Location, so PathFinder's closed set and Path lookups treat tiles at the same
 * coordinates as one node.
 */
namespace DorneBex.Utils.PathFinding
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DorneBex.BaF.Hex;

    [Serializable]
    public class Tile : SpatialObject, IHasNeighbours<Tile>
    {
        public Tile(int x, int y)
            : base(x, y)
        {
            this.BlockFlags = 0;
        }


        #region Accessors

        public int BlockFlags { get; set; }

        public IEnumerable<Tile> AllNeighbours { get; set; }

        #endregion

        /// <summary>
        /// AllNeighbours must be set, normally by FindNeighbours, before this is called.
        /// </summary>
        public IEnumerable<Tile> Neighbours(int in_BlockFlags)
        {
            return AllNeighbours.Where(o => !o.IsBlocked(in_BlockFlags));
        }

        /// <summary>
        /// Blocked when any bit overlaps: flags 0b0110 with mask 0b0010 are blocked, but with mask
        /// 0b1001 they are not. A mask of 0 never blocks.
        /// </summary>
        public bool IsBlocked(int in_Flags)
        {
            return (BlockFlags & in_Flags) != 0 ? true : false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var content = obj as Tile;
            if (content == null)
                return false;

            return this.Location.Equals(content.Location);
        }

        public override int GetHashCode()
        {
            return this.Location.GetHashCode();
        }

        /// <summary>
        /// The board is indexed [q, r]. Direction indices 0 to 5 go to
        /// OffsetCoords.GetNeighborCoords, and coordinates outside the array are dropped, so edge
        /// tiles get fewer than six neighbours. Calling this again replaces the list.
        /// </summary>
        public void FindNeighbours(Tile[,] gameBoard)
        {
            var newNeighbours = new List<Tile>();
            for (int iIndex = 0; iIndex < 6; iIndex++)
            {
                OffsetCoords neighborCoord = OffsetCoords.GetNeighborCoords(this.Location, iIndex);
                if (neighborCoord.q >= 0 && neighborCoord.q < gameBoard.GetLength(0))
                {
                    if (neighborCoord.r >= 0 && neighborCoord.r < gameBoard.GetLength(1))
                    {
                        newNeighbours.Add(gameBoard[neighborCoord.q, neighborCoord.r]);
                    }
                }
            }

            this.AllNeighbours = newNeighbours;
        }
    }
}
