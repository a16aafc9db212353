/*
 * Serializable tower placement for a LevelFile: hex coordinates, unit type, level, and whether a
 * bee starts inside.
 */
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using System;

namespace DorneBex.BaF.Game
{
    [Serializable]
    public class TowerData
    {
        public AxialCoords coords;
        public UnitManager.UnitType type;
        public int level;
        public bool beeInside;
    }
}
