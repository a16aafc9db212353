using System;
using System.IO;
using System.Linq;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The playable level (issue 5): the "main" scene built from a level file, its waves, defeat, victory and pause.
    public class LevelTests
    {
        private static readonly Device g_Device = new Device(TextWriter.Null);

        // Starts the program on "main", which plays the start level; another level is loaded from there as Level.Restart does.
        private static void StartLevel(string in_LevelPath = "Levels/Level01")
        {
            Scenes.Register();
            EngineHost.LoadScene("main");
            EngineHost.RunFrames(2);
            if (in_LevelPath != "Levels/Level01")
            {
                LevelManager.Instance.LoadLevel(Resources.Load<LevelFile>(in_LevelPath));
                RunUntil(() => Level.Instance() != null && Level.Instance().CurrentLevelFile.name == Path.GetFileName(in_LevelPath), 10f);
            }
        }

        private static void RunUntil(Func<bool> in_Condition, float in_MaxSeconds)
        {
            for (int frame = 0; !in_Condition(); ++frame)
            {
                Assert.True(frame < in_MaxSeconds * 30f, "condition not met within " + in_MaxSeconds + " s");
                EngineHost.RunFrame();
            }
        }

        private static string TextOf(string in_Name) { return Device.FindUI(in_Name).GetComponent<Text>().text; }

        private static bool IsShown(string in_Name) { return EngineHost.ActiveObjects().Any(g => g.name == in_Name); }

        [Fact]
        public void TheLevelIsBuiltFromItsFile()
        {
            using (new GameHost())
            {
                StartLevel();
                EngineHost.RunSeconds(1f);

                Level level = Level.Instance();
                HexGrid grid = level.GetHexGrid();
                Assert.Equal("IntroLevel", level.CurrentLevelFile.id);
                Assert.Equal(HexTile.TileType.Water, grid.GetHexTile(new AxialCoords(4, 0)).hexTileType);
                Assert.Equal(HexTile.TileType.Forest, grid.GetHexTile(new AxialCoords(5, 0)).hexTileType);
                Assert.Equal(HexTile.TileType.SpawnPoint, grid.GetHexTile(new AxialCoords(-1, 2)).hexTileType);
                Assert.Equal(HexTile.TileType.Tower, grid.GetHexTile(new AxialCoords(2, 1)).hexTileType);
                Assert.Equal(HexTile.TileType.Tower, grid.GetHexTile(new AxialCoords(4, 2)).hexTileType);
                Assert.Equal(new AxialCoords(3, 2), BeeHive.Instance().coords);
                Assert.Equal(3, BeeHive.Instance().honeyPots.Length);
                Assert.Equal(2, UnitManager.Instance().GetIdleWorkerBees().Count);
                Assert.True(((Tower)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.MGTower)).isMounted);
                var path = UnityEngine.Object.FindObjectOfType<EnemySpawner>().GetPathCoords();
                Assert.Equal(new AxialCoords(-1, 2), path.First());
                Assert.Equal(new AxialCoords(3, 2), path.Last());
                Assert.True(level.isLevelStarted);
                Assert.Equal("50", TextOf("Nectar"));
                Assert.Equal("3", TextOf("HoneyPots"));
                Assert.Equal("1", TextOf("WaveNumber"));
                Assert.Equal("2", TextOf("WaveCount"));
            }
        }

        [Fact]
        public void WavesStartTheEnemiesWalkAndTheTowerKillsThem()
        {
            using (new GameHost())
            {
                StartLevel();
                EngineHost.RunSeconds(2f);
                WaveLogic waves = Level.Instance().waveLogic;
                Assert.Equal(WaveLogic.State.WaitingForWave, waves.state);

                g_Device.Click("StartWave");
                Assert.Equal(WaveLogic.State.Spawning, waves.state);
                EngineHost.RunFrame();
                EnemyMobileUnit enemy = UnityEngine.Object.FindObjectOfType<EnemyMobileUnit>();
                float distance = Vector3.Distance(enemy.transform.position, BeeHive.Instance().transform.position);
                EngineHost.RunSeconds(1f);
                Assert.True(Vector3.Distance(enemy.transform.position, BeeHive.Instance().transform.position) < distance);

                RunUntil(() => !enemy.gameObject.activeSelf, 10f);
                Assert.Equal(0f, enemy.unitData.healthPoints);
                RunUntil(() => waves.currentWaveIndex == 1 && waves.state == WaveLogic.State.WaitingForWave, 10f);
                Assert.Empty(UnitManager.Instance().GetUnitsOfType(UnitManager.UnitType.Enemy_HornetThief));
                Assert.Equal(3, Level.Instance().currentHealthPoints);

                RunUntil(() => waves.state == WaveLogic.State.Spawning, 4f);
            }
        }
    }
}
