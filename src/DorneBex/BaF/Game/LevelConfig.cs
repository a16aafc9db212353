/*
 * Serializable per-level gameplay settings: starting health and resources, capacities, honeydew
 * amount, unlocked towers and waves; HONEYDEW_MULTIPLYER scales honeyDewAmount in HoneyDewFog.
 */
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
    [System.Serializable]
    public class LevelConfig
    {
        public const float HONEYDEW_MULTIPLYER = 2.0f;
        public int inititialHealthPoints;
        public int honeyDewAmount;
        public ResourcePackage initialResources;
        public ResourcePackage initialResourceCapacities;
        public UnitManager.UnitType[] unlockedTowers;
        public WaveConfig[] waves;
    }
}
