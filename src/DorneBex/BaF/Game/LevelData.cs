/*
 * Level asset types. LevelFile is a ScriptableObject holding a level's grid data, positions,
 * spawn, factory, pesticide and tower data, config and star rating criteria. It also holds links
 * to predecessor and successor levels, which LevelManager walks to number levels.
 * LevelRatingCriteria holds the star thresholds, and LevelStarData records which stars were
 * earned.
 */
using DorneBex.BaF.Hex;
using UnityEngine;

namespace DorneBex.BaF.Game
{
    [System.Serializable]
    public struct LevelRatingCriteria
    {
        public int minRemainingHoneyPots
        {
            get
            {
                // Computed on each read from the running Level, so it is only meaningful while a
                // Level instance exists. Example: maxHealthPoints 10 with maxLostHoneyPots 3 gives
                // 7.
                return Level.Instance().maxHealthPoints - maxLostHoneyPots;
            }
        }
        public int maxCapturedBees;
        public int maxPlayTime;
        public int maxLostHoneyPots;
        public string specialTaskDescription;
        public string specialTaskName;
    }

    [System.Serializable]
    public struct LevelStarData
    {
        public bool honeyPotStarUnlocked;
        public bool playTimeStarUnlocked;
        public bool specialTaskStarUnlocked;
        public bool hasBeenSet;

        public int starCount
        {
            get
            {
                // Counts one per unlocked flag, so the result is 0 to 3; hasBeenSet does not
                // count.
                return (honeyPotStarUnlocked == true ? 1 : 0) + (playTimeStarUnlocked == true ? 1 : 0) + (specialTaskStarUnlocked == true ? 1 : 0);
            }
        }
    }

    [System.Serializable]
    public class LevelFile : UnityEngine.ScriptableObject
    {
        public string title;
        public string id;
        /// <summary>
        /// successors are searched depth-first by LevelManager.GetLevelIndexRecursively, starting
        /// from its start level.
        /// </summary>
        public LevelFile[] predecessors;
        public LevelFile[] successors;
        public int levelNumber;

        public byte[] hexGridData;
        public int hexGridWidth;
        public int hexGridHeight;
        public AxialCoords hivePosition;
        public AxialCoords[] spawnPointPositions;
        public SpawnPointData[] spawnPoints;
        public FactoryData[] factoryData;
        
        public PesticideData[] pesticideTargets;
        public TowerData[] towers;

        public UnityEngine.RuntimeAnimatorController scriptSequence;

        public AxialCoords[] dungBeetleBallPositions;
        public AxialCoords[] zombeeHoodPositions;

        public int starsToUnlock;
        public LevelRatingCriteria ratingCriteria;
        public LevelConfig config;

        public HexTile.TileType borderEdgeTileType = HexTile.TileType.Forest;
        /// <summary>
        /// Defaults to a single Forest entry, the same type as borderEdgeTileType.
        /// </summary>
        public HexTile.TileType[] borderTileTypes = new HexTile.TileType[] { HexTile.TileType.Forest };

        public int honeyBeeStartCount = 1;
        public int honeyDewRegenerateSeconds = 4 * 60;
        public bool firework = true;
    }
}
