/*
 * Drives whole levels through the game host. StartLevel registers the scenes, opens the menu
 * scene, asks LevelManager for a LevelFile resource, skips the queen's intro and waits for the
 * matching Level to start. Tests then step the engine with EngineHost and RunUntil and read state
 * from singletons such as Level, UnitManager, BeeHive and MenuManager. One static Device turns
 * clicks on named UI objects into input. Every test runs inside its own GameHost, and one test
 * restarts the engine over host.saveFolder to check what the profile kept between runs.
 */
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

using static Tests.GameHost;

namespace Tests
{
    // The playable level: the "main" scene built from a level file, its waves, defeat, victory and pause.
    public class LevelTests
    {
        /// <summary>
        /// Shared by all tests of the class; its printed screen goes to TextWriter.Null, so these
        /// tests click and read UI objects directly and never look at a printout.
        /// </summary>
        private static readonly Device g_Device = new Device(TextWriter.Null);

        // Starts the program (the "menu" scene) and loads a level as a level button does.
        private static void StartLevel(string in_LevelPath = "Levels/Level01")
        {
            // A program start is mirrored first: scenes are registered, "menu" is loaded and two
            // frames run before the level is requested through LevelManager.Instance.
            Scenes.Register();
            EngineHost.LoadScene("menu");
            EngineHost.RunFrames(2);
            // The path names a LevelFile resource; the tests below show Levels/Level01 carrying
            // the id IntroLevel and Levels/Level02 the id TutorialLevel2.
            LevelFile file = Resources.Load<LevelFile>(in_LevelPath);
            LevelManager.Instance.LoadLevel(file);
            SkipIntroDialog();
            // Checking the file as well as isLevelStarted ties the 10-second wait to the level
            // just requested, not to any Level that happens to exist.
            RunUntil(() => Level.Instance() != null && Level.Instance().CurrentLevelFile == file && Level.Instance().isLevelStarted, 10f);
        }

        // A level opens with the queen's intro dialog: skip it as soon as it shows.
        private static void SkipIntroDialog()
        {
            // The skip button is clicked only once the speech box shows, so the click cannot land
            // before the dialog is up.
            RunUntil(() => IsShown("SpeechBox"), 10f);
            g_Device.Click("SkipDialogButton");
        }

        /// <summary>
        /// Reads the Text component of the UI object found by name or by slash-separated path, such
        /// as "Level1/ButtonAnchor/LevelButton(Clone)/Number".
        /// </summary>
        private static string TextOf(string in_Name) { return Device.FindUI(in_Name).GetComponent<Text>().text; }

        /// <summary>
        /// Gives false rather than throwing while MenuManager.Instance() is null, so it can be
        /// polled by RunUntil across scene loads.
        /// </summary>
        private static bool IsOpen(MenuID in_Menu) { return MenuManager.Instance() != null && MenuManager.Instance().GetActiveMenuID() == in_Menu; }

        [Fact]
        public void TheLevelIsBuiltFromItsFile()
        {
            using (new GameHost())
            {
                StartLevel();
                EngineHost.RunSeconds(0.5f);

                Level level = Level.Instance();
                HexGrid grid = level.GetHexGrid();
                Assert.Equal("IntroLevel", level.CurrentLevelFile.id);
                // The water, forest, spawn point and two tower tiles pin the grid layout that
                // Levels/Level01 describes.
                Assert.Equal(HexTile.TileType.Water, grid.GetHexTile(new AxialCoords(4, 0)).hexTileType);
                Assert.Equal(HexTile.TileType.Forest, grid.GetHexTile(new AxialCoords(5, 0)).hexTileType);
                Assert.Equal(HexTile.TileType.SpawnPoint, grid.GetHexTile(new AxialCoords(-1, 2)).hexTileType);
                Assert.Equal(HexTile.TileType.Tower, grid.GetHexTile(new AxialCoords(2, 1)).hexTileType);
                Assert.Equal(HexTile.TileType.Tower, grid.GetHexTile(new AxialCoords(4, 2)).hexTileType);
                // The hive sits at (3, 2) with 3 honey pots; the enemy path checked below runs
                // from the spawn point (-1, 2) to that same tile.
                Assert.Equal(new AxialCoords(3, 2), BeeHive.Instance().coords);
                Assert.Equal(3, BeeHive.Instance().honeyPots.Length);
                Assert.Equal(2, UnitManager.Instance().GetIdleWorkerBees().Count);
                Assert.True(((Tower)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.MGTower)).isMounted);
                var path = UnityEngine.Object.FindObjectOfType<EnemySpawner>().GetPathCoords();
                Assert.Equal(new AxialCoords(-1, 2), path.First());
                Assert.Equal(new AxialCoords(3, 2), path.Last());
                Assert.True(level.isLevelStarted);
                // HUD start values: 50 nectar, 3 honey pots matching the hive's pot count, wave 1
                // of 2.
                Assert.Equal("50", TextOf("Nectar"));
                Assert.Equal("3", TextOf("HoneyPots"));
                Assert.Equal("1", TextOf("WaveNumber"));
                Assert.Equal("2", TextOf("WaveCount"));
                // The tutorial's finger hint and highlight marker come from GUIManager's prefabs.
                Assert.NotNull(GUIManager.Instance().CreateTouchGestureVisualization());
                Assert.Equal("TutorialHighlight", GUIManager.Instance().CreateTutorialHighlight(Vector3.zero).tag);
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
                // After 2 s the first wave still waits; in this level it needs the hornets found
                // and a StartWave click.
                Assert.Equal(WaveLogic.State.WaitingForWave, waves.state);

                FindTheHornets(g_Device);
                g_Device.Click("StartWave");
                // The click switches the wave state to Spawning at once, before any frame runs.
                Assert.Equal(WaveLogic.State.Spawning, waves.state);
                // One frame later an enemy exists; its distance to the hive is the baseline for
                // the check that it walks closer within a second.
                EngineHost.RunFrame();
                EnemyMobileUnit enemy = UnityEngine.Object.FindObjectOfType<EnemyMobileUnit>();
                float distance = Vector3.Distance(enemy.transform.position, BeeHive.Instance().transform.position);
                EngineHost.RunSeconds(1f);
                Assert.True(Vector3.Distance(enemy.transform.position, BeeHive.Instance().transform.position) < distance);

                // A hit enemy shows its health bar, down to what it has left.
                Assert.False(IsShown("HealthBar"));
                // Waits for the tower's first hit, then one frame for the bar to update; its
                // fillAmount must equal healthPoints / maxHealthPoints, e.g. 0.75 for an enemy at
                // 3 of 4.
                RunUntil(() => enemy.unitData.healthPoints < enemy.unitData.maxHealthPoints, 10f);
                EngineHost.RunFrame();
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<Image>(), i => i.name == "HealthBar" && i.fillAmount == enemy.unitData.healthPoints / enemy.unitData.maxHealthPoints);
                // The dead enemy is found deactivated, and its health ends at exactly 0.
                RunUntil(() => !enemy.gameObject.activeSelf, 10f);
                Assert.Equal(0f, enemy.unitData.healthPoints);
                // Wave index 1 with WaitingForWave means the first wave is over; no thief is left
                // and all 3 honey pots are kept.
                RunUntil(() => waves.currentWaveIndex == 1 && waves.state == WaveLogic.State.WaitingForWave, 10f);
                Assert.Empty(UnitManager.Instance().GetUnitsOfType(UnitManager.UnitType.Enemy_HornetThief));
                Assert.Equal(3, Level.Instance().currentHealthPoints);

                // The next wave starts spawning by itself, with no further StartWave click.
                RunUntil(() => waves.state == WaveLogic.State.Spawning, 301f);
            }
        }

        [Fact]
        public void LevelSelectionShowsTheUnlockedLevelAndLoadsIt()
        {
            using (new GameHost())
            {
                // With this flag already stored, Play opens the level selection instead of loading
                // the start level, as TheFirstPlayLoadsTheStartLevel shows for the other case.
                PersistenceManager.Store("FirstTimePlayPressed", true);
                Scenes.Register();
                EngineHost.LoadScene("menu");
                EngineHost.RunFrames(2);
                g_Device.Click("Play");
                RunUntil(() => IsOpen(MenuID.LevelSelection), 3f);
                EngineHost.RunSeconds(1f);
                // With nothing completed, level 1's button can be pressed and level 2's cannot.
                Assert.Equal("1", TextOf("Level1/ButtonAnchor/LevelButton(Clone)/Number"));
                Assert.True(Device.FindUI("Level1/ButtonAnchor/LevelButton(Clone)").GetComponent<Button>().interactable);
                Assert.False(Device.FindUI("Level2/ButtonAnchor/LevelButton(Clone)").GetComponent<Button>().interactable);

                g_Device.Click("Level1/ButtonAnchor/LevelButton(Clone)");
                // Straight after the click the loading screen is up while the menu scene is still
                // active; once "main" is active the loading screen is gone.
                Assert.True(IsOpen(MenuID.LoadingScreen));
                Assert.Equal("menu", SceneManager.GetActiveScene().name);
                RunUntil(() => SceneManager.GetActiveScene().name == "main", 10f);
                Assert.Equal("IntroLevel", Level.Instance().CurrentLevelFile.id);
                Assert.False(IsOpen(MenuID.LoadingScreen));
            }
        }

        [Fact]
        public void AtZeroHoneyPotsTheLevelFailsAndCanBeReplayedOrLeft()
        {
            using (new GameHost())
            {
                // With honey dew and the second stinger upgrade, leaving a lost level first tallies its honey dew.
                StartLevel("Levels/Level02");
                // The unlocks are made after the level has started; only the second defeat below
                // is checked for honey dew.
                PersistenceManager.UnlockFeature(FeatureType.HoneyDew);
                PersistenceManager.UnlockTower(UnitManager.UnitType.MGTower_Upgrade2);
                Level level = Level.Instance();
                // Level02 is left alone, so the hornets carry off every honey pot within 40 s; the
                // level stops running and the defeat screen shows without the victory one.
                RunUntil(() => IsShown("Defeat"), 40f);
                Assert.False(level.running);
                Assert.Equal(0, level.currentHealthPoints);
                Assert.Equal("0", TextOf("HoneyPots"));
                Assert.False(IsShown("Victory"));

                g_Device.Click("Replay");
                // Replay builds a new Level instance, so the wait requires a reference different
                // from the old one; the new level runs with 3 honey pots again.
                RunUntil(() => Level.Instance() != level && Level.Instance() != null && Level.Instance().running, 10f);
                SkipIntroDialog();
                Assert.Equal("TutorialLevel2", Level.Instance().CurrentLevelFile.id);
                Assert.Equal(3, Level.Instance().currentHealthPoints);

                RunUntil(() => IsShown("Defeat"), 40f);
                EngineHost.RunFrame();
                // Worked tally: the defeat screen shows multiplier 2 and +10 harvested with a
                // total still 0; leaving for the level selection adds 10 × 2 = 20, shown and
                // saved.
                Assert.Equal(2, Level.Instance().honeyDewMultiplier);
                Assert.Equal("0", TextOf("TotalHoneyDew"));
                Assert.Equal("+10", TextOf("HarvestedHoneyDew"));
                g_Device.Click("LevelSelection");
                RunUntil(() => TextOf("TotalHoneyDew") == "20", 5f);
                RunUntil(() => IsOpen(MenuID.LevelSelection), 5f);
                Assert.Equal("menu", SceneManager.GetActiveScene().name);
                Assert.Equal(20, PersistenceManager.GetHoneyDewAmount());
            }
        }

        [Fact]
        public void VictorySavesTheStarsAndUnlocksTheNextLevel()
        {
            // The named host supplies the save folder that the restart below reads.
            using (GameHost host = new GameHost())
            {
                Scenes.Register();
                EngineHost.LoadScene("menu");
                EngineHost.RunFrames(2);
                // With a fresh profile, Play loads the start level directly, so its intro dialog
                // is the next thing to skip.
                g_Device.Click("Play");
                SkipIntroDialog();
                EngineHost.RunSeconds(2f);
                FindTheHornets(g_Device);
                g_Device.Click("StartWave");
                FinishTheTutorial(g_Device);
                LevelCompletionData data;
                // The won start level is saved with 3 stars and all 3 honey pots kept, and 10
                // honey dew reaches the profile.
                Assert.True(PersistenceManager.GetLevelCompletionData("IntroLevel", out data));
                Assert.Equal(3, data.stars);
                Assert.Equal(3, data.remainigHoneyPots);
                Assert.Equal(10, PersistenceManager.GetHoneyDewAmount());

                // The program starts again over the same save folder.
                EngineHost.Reset();
                GameHost.UseStorage(new FileStreamStorage());
                // Resetting the engine, opening file storage again and starting over
                // host.saveFolder reads back what the first run saved.
                Scenes.Start(host.saveFolder);
                EngineHost.RunFrames(2);
                g_Device.Click("Play");
                RunUntil(() => IsOpen(MenuID.LevelSelection), 3f);
                EngineHost.RunSeconds(1f);
                // Winning IntroLevel made the level 2 button pressable; its preview shows the
                // level title and star criteria of 2 of 3 honey pots and 1:30 of play time.
                Assert.True(Device.FindUI("Level2/ButtonAnchor/LevelButton(Clone)").GetComponent<Button>().interactable);
                g_Device.Click("Level2/ButtonAnchor/LevelButton(Clone)");
                Assert.Equal("Two Roads", TextOf("LevelPreviewMenu(Clone)/Title"));
                Assert.Equal("2/3", TextOf("RequiredHoneyPots"));
                Assert.Equal("01:30", TextOf("RequiredPlayTime"));
                g_Device.Click("Unlocked/Play");
                RunUntil(() => Level.Instance() != null && Level.Instance().CurrentLevelFile.id == "TutorialLevel2", 10f);

                // Once honey dew is unlocked, the rating ends with the tally: the honey dew held, times the waves won.
                SkipIntroDialog();
                PersistenceManager.UnlockFeature(FeatureType.HoneyDew);
                // Completion is forced only once the multiplier reads 1; the tally starts at the
                // 10 honey dew saved by the first level and ends at 10 + 10 × 1 = 20.
                RunUntil(() => Level.Instance().honeyDewMultiplier == 1, 30f);
                Level.Instance().LevelCompleted();
                RunUntil(() => IsOpen(MenuID.LevelEvaluation), 5f);
                EngineHost.RunFrame();
                Assert.Equal("10", TextOf("TotalHoneyDew"));
                Assert.Equal("x1", TextOf("HoneyDew/HoneyDewMultiplier"));
                RunUntil(() => TextOf("TotalHoneyDew") == "20", 15f);
                Assert.Equal(20, PersistenceManager.GetHoneyDewAmount());
            }
        }

        [Fact]
        public void AStarIsSavedOnlyForEachCriterionMet()
        {
            using (new GameHost())
            {
                StartLevel();
                // The tower's bee is taken out before the first wave so hornets get through; its
                // reference is kept to mount it again.
                Tower tower = (Tower)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.MGTower);
                MobileUnit bee = tower.workerBee;
                tower.DemountWorkerBee();
                EngineHost.RunSeconds(2f);
                FindTheHornets(g_Device);
                g_Device.Click("StartWave");
                RunUntil(() => Level.Instance().waveLogic.currentWaveIndex == 1 && Level.Instance().waveLogic.state == WaveLogic.State.WaitingForWave, 20f);
                // Two of the three honey pots are lost in that wave, leaving 1.
                Assert.Equal(1, Level.Instance().currentHealthPoints);
                tower.MountWorkerBee(bee);
                FinishTheTutorial(g_Device);

                LevelCompletionData data;
                Assert.True(PersistenceManager.GetLevelCompletionData("IntroLevel", out data));
                // Two stars: the honey pot criterion fails with 1 pot left, while the play time
                // criterion is met.
                Assert.Equal(2, data.stars);
                Assert.False(data.starData.honeyPotStarUnlocked);
                Assert.True(data.starData.playTimeStarUnlocked);
            }
        }

        [Fact]
        public void PauseStopsTimeAndResumesRestartsOrExits()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level02");
                // Pausing sets Time.timeScale to 0, and Resume sets it back to 1.
                g_Device.Click("Pause");
                Assert.True(IsOpen(MenuID.Pause));
                Assert.Equal(0f, Time.timeScale);
                g_Device.Click("Resume");
                RunUntil(() => !IsOpen(MenuID.Pause), 2f);
                Assert.Equal(1f, Time.timeScale);

                // Escape opens the same pause menu as the Pause button.
                g_Device.Key("Escape");
                Assert.True(IsOpen(MenuID.Pause));
                g_Device.Click("Restart");
                g_Device.Click("Yes");
                // Taken right after Yes, before the reload finishes, so the wait below can tell
                // the new Level from this one.
                Level level = Level.Instance();
                SkipIntroDialog();
                RunUntil(() => Level.Instance() != level && Level.Instance() != null && Level.Instance().isLevelStarted, 10f);
                // The level restarted from the paused state runs at normal time again.
                Assert.Equal(1f, Time.timeScale);

                g_Device.Click("Pause");
                g_Device.Click("Exit");
                g_Device.Click("Yes");
                // Exit confirmed with Yes leads to the level selection in the menu scene.
                RunUntil(() => IsOpen(MenuID.LevelSelection), 3f);
                Assert.Equal("menu", SceneManager.GetActiveScene().name);
            }
        }
    }
}
