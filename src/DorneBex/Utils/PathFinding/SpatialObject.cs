/*
 * Holds a hex-grid position as OffsetCoords and exposes its q and r components as X and Y.
 */
namespace DorneBex.Utils.PathFinding
{
    using System;
    using DorneBex.BaF.Hex;

    [Serializable]
    public class SpatialObject
    {
        public int X
        {
            get
            {
                return this.Location.q;
            }
        }

        public int Y
        {
            get
            {
                return this.Location.r;
            }
        }

        /// <summary>
        /// A public field, so it can be changed in place; Tile bases its equality and hash code on
        /// it.
        /// </summary>
        public OffsetCoords Location;

        public SpatialObject(int x, int y)
            : this(new OffsetCoords(x, y))
        {
        }

        public SpatialObject(OffsetCoords location)
        {
            this.Location = location;
        }

        public override string ToString()
        {
            return string.Format("[{0}, {1}]", X, Y);
        }
    }
}
