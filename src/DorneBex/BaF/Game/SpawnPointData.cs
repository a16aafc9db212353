using DorneBex.BaF.Hex;
using DorneBex.Utils.PathFinding;
using System;
using UnityEngine;

namespace DorneBex.BaF.Game
{
    /// <summary>
    /// Contains information about the position and type of a spawn point, as well as its path.
    /// </summary>
    [Serializable]
    public class SpawnPointData
    {
        public enum SpawnPointType
        {
            Hill,
            HornetHive,
            BeeGate,
            ZombeeHood,
            HornetHQ
        }
        public AxialCoords spawnPosition;
        public SpawnPointType type = SpawnPointType.HornetHive;
        public System.Collections.Generic.List<Tile> path;
    }
}
