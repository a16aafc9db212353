/*
 * Serializable spawn group within a wave: unit type and strength, a delay, unit count, interval
 * between spawns and a spawn point defaulting to 1.
 */
using DorneBex.BaF.Units;
using UnityEngine;
namespace DorneBex.BaF.Game
{
    [System.Serializable]
    public class UnitSpawnData
    {
        public UnitManager.UnitType unitType;
        public Level.Strengh strengh;
        public float delay;
        public int amount;
        public float spawnInterval;
        public int spawnPoint = 1;
        
    }
}
