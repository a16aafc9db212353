/*
 * Serializable wave for LevelConfig: a difficulty, an array of UnitSpawnData sub-waves and a delay
 * defaulting to 60.
 */
using UnityEngine;

namespace DorneBex.BaF.Game
{
    [System.Serializable]
    public class WaveConfig
    {
        public Level.WaveDifficulty difficulty;
        [Tooltip("Number of spawn points active during this wave.")]
        public UnitSpawnData[] subWaves;
        public float delay = 60.0f;
    }
}
