/*
 * Each test builds a fresh GameHost, starts a level through StartLevel and plays it with the
 * shared Device. It taps and clicks named objects, runs game time, then checks resources, tiles,
 * units and HUD state. The numbers follow from Level02's start: 150 pollen, three worker bees (two
 * idle, one manning the tower at (1,2)) and a 50-pollen MG tower. HudTests also starts its levels
 * through StartLevel, so its defaults set the scene for both files.
 */
using System;
using System.IO;
using System.Linq;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Tests.GameHost;

namespace Tests
{
    // The player's actions in a level: hex menus, worker bees, harvesting, towers, waves, pickups, camera.
    public class LevelActionTests
    {
        /// <summary>
        /// The device's log goes to TextWriter.Null, and the one device is shared by all tests.
        /// </summary>
        private static readonly Device g_Device = new Device(TextWriter.Null);

        // Level02 plays freely (no tutorial holds the player back); its tower stands at (1,2), manned.
        // The level takes input a moment after it starts.
        internal static Level StartLevel(string in_LevelPath = "Levels/Level02", float in_Settle = 3f)
        {
            // The menu scene is loaded first and given two frames before LevelManager loads the
            // level file.
            Scenes.Register();
            EngineHost.LoadScene("menu");
            EngineHost.RunFrames(2);
            LevelFile file = Resources.Load<LevelFile>(in_LevelPath);
            LevelManager.Instance.LoadLevel(file);
            // The level opens with a speech box, which is skipped. The wait lasts until the Level
            // instance belongs to this file and has started, so a leftover instance is not taken
            // for it.
            RunUntil(() => EngineHost.ActiveObjects().Any(g => g.name == "SpeechBox"), 10f);
            g_Device.Click("SkipDialogButton");
            RunUntil(() => Level.Instance() != null && Level.Instance().CurrentLevelFile == file && Level.Instance().isLevelStarted, 10f);
            // Then in_Settle seconds of game time pass; RunUntil allows 30 frames per second of
            // its limit.
            EngineHost.RunSeconds(in_Settle);
            return Level.Instance();
        }

        private static float Resource(FieldResource.ResourceType in_Type) { return Level.Instance().GetResources().GetAvailableResources(in_Type); }

        private static float Pollen { get { return Resource(FieldResource.ResourceType.Pollen); } }

        private static HexTile Tile(int in_Q, int in_R) { return Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(in_Q, in_R)); }

        private static Tower TowerAt(int in_Q, int in_R)
        {
            // Single throws unless exactly one tower stands at the given coordinates.
            return UnityEngine.Object.FindObjectsOfType<Tower>().Single(t => t.coords == new AxialCoords(in_Q, in_R));
        }

        /// <summary>
        /// A button counts as greyed while its InactiveOverlay image is enabled.
        /// </summary>
        private static bool IsGreyed(string in_Button) { return Device.FindUI(in_Button).transform.Find("InactiveOverlay").GetComponent<Image>().enabled; }

        // Taps a world object and waits for the hex menu's buttons to pop in.
        private static void Tap(string in_Name)
        {
            g_Device.Tap(in_Name);
            EngineHost.RunSeconds(0.5f);
        }

        /// <summary>
        /// Waiting half a second after the click puts the menu's reaction in place for the next
        /// check.
        /// </summary>
        private static void Click(string in_Name)
        {
            g_Device.Click(in_Name);
            EngineHost.RunSeconds(0.5f);
        }

        [Fact]
        public void ABuildButtonBuildsAnUnlockedTowerOnAFreeTile()
        {
            using (new GameHost())
            {
                StartLevel();
                HexTile tile = Tile(3, 3);
                Tap(tile.name);
                Assert.True(GUIManager.Instance().IsHexMenuOpen());
                // On the free tile (3,3) the first anchor offers the MG tower at 50 pollen, which
                // 150 covers.
                Assert.Equal("50", Device.FindUI("Anchor_0/BuildTowerButton(Clone)").GetComponentInChildren<Text>().text);
                Assert.False(IsGreyed("Anchor_0/BuildTowerButton(Clone)"));

                Click("Anchor_0/BuildTowerButton(Clone)");

                // 150 − 50 leaves 100. The tile object is replaced by a tower tile, and the new
                // tower starts without a bee.
                Assert.Equal(100f, Pollen);
                Assert.NotSame(tile, Tile(3, 3));
                Assert.Equal(HexTile.TileType.Tower, Tile(3, 3).hexTileType);
                Assert.Equal(UnitManager.UnitType.MGTower, TowerAt(3, 3).unitType);
                Assert.False(TowerAt(3, 3).isMounted);
                Assert.False(GUIManager.Instance().IsHexMenuOpen());
            }
        }

        [Fact]
        public void ALockedOrTooDearTowerShowsGreyedAndBuildsNothing()
        {
            using (new GameHost())
            {
                Level level = StartLevel();
                // Removing 120 of 150 leaves 30, under the MG tower's 50, so its button is greyed.
                level.RemoveResources(new ResourcePackage(0f, 120f, 0f, 0f));
                Tap(Tile(3, 3).name);
                Assert.True(IsGreyed("Anchor_0/BuildTowerButton(Clone)"));   // MGTower, too dear
                GameObject heavy = Device.FindUI("Anchor_1/BuildTowerButton(Clone)");   // HeavyTower, locked in this level
                // The locked heavy tower shows a half-transparent frame and no price.
                Assert.Equal(0.5f, heavy.transform.Find("Frame").GetComponent<Image>().color.a);
                Assert.False(heavy.transform.Find("Price").GetComponent<Text>().enabled);

                Click("Anchor_0/BuildTowerButton(Clone)");
                Click("Anchor_1/BuildTowerButton(Clone)");

                // Neither click builds, so pollen stays at 30 and the only tower is the one at
                // (1,2).
                Assert.Equal(30f, Pollen);
                Assert.Equal(HexTile.TileType.Tower, Tile(3, 3).hexTileType);
                Assert.Single(UnityEngine.Object.FindObjectsOfType<Tower>());
            }
        }

        [Fact]
        public void ATapOnABlockedTileOpensNoMenu()
        {
            using (new GameHost())
            {
                StartLevel();
                Tap(Tile(1, 1).name);   // on the enemies' path
                Assert.False(GUIManager.Instance().IsHexMenuOpen());
            }
        }

        [Fact]
        public void AnActionTheTutorialRefusesChangesNothing()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level01", 2f);   // its tutorial first asks to find the hornets, with the camera alone
                // The counts are taken before the refused actions; neither the hive tap nor the
                // create button may change them.
                int bees = UnitManager.Instance().GetRegisteredUnitCount(UnitManager.UnitType.WorkerBee);
                float pollen = Pollen;
                Tap("BeeHive");
                Click("CreateWorker");

                Assert.False(GUIManager.Instance().IsHexMenuOpen());
                Assert.Equal(pollen, Pollen);
                Assert.Equal(bees, UnitManager.Instance().GetRegisteredUnitCount(UnitManager.UnitType.WorkerBee));
            }
        }

        [Fact]
        public void TheHiveMenuCreatesAWorkerBeeOncePerCooldown()
        {
            using (new GameHost())
            {
                Level level = StartLevel();
                // Two idle bees at the start, and the HUD's create button is active with 150
                // pollen.
                Assert.Equal("2", Device.FindUI("IdleBees").GetComponent<Text>().text);
                Assert.False(IsGreyed("CreateWorker"));
                Tap("BeeHive");
                Click("CreateWorkerButton(Clone)");

                // A bee costs 10 pollen (150 → 140) and the registered workers go from 3 to 4;
                // after a second of game time the idle label reads 3.
                Assert.Equal(140f, Pollen);
                Assert.Equal(4, UnitManager.Instance().GetRegisteredUnitCount(UnitManager.UnitType.WorkerBee));
                Assert.True(level.GetRemainingNormalizedWorkerCooldown() > 0f);
                EngineHost.RunSeconds(1f);
                Assert.Equal("3", Device.FindUI("IdleBees").GetComponent<Text>().text);

                // A second try while the cooldown runs changes neither pollen nor bee count.
                Tap("BeeHive");
                Click("CreateWorkerButton(Clone)");
                Assert.Equal(140f, Pollen);
                Assert.Equal(4, UnitManager.Instance().GetRegisteredUnitCount(UnitManager.UnitType.WorkerBee));

                // The HUD's button greys out when the pollen is too short for another bee.
                Level.Instance().GetResources().SetAvailableResources(FieldResource.ResourceType.Pollen, 0f);
                // Up to 30 s of game time are allowed for the HUD to grey the button.
                RunUntil(() => IsGreyed("CreateWorker"), 30f);
            }
        }

        [Fact]
        public void TheHarvestButtonSendsABeeThatDeliversAndGoesOn()
        {
            using (new GameHost())
            {
                StartLevel().SetSpawnUpdatingEnabled(false);   // no hornet catches the bee
                float nectar = Resource(FieldResource.ResourceType.Nectar);
                // The HUD shows the nectar store's fill and that the towers' upkeep drains it.
                Assert.Equal(nectar / Level.Instance().GetResources().GetResourceCapacity(FieldResource.ResourceType.Nectar), Device.FindUI("NectarFill").GetComponent<Image>().fillAmount, 2);
                Assert.True(IsShown("NectarFalling"));
                Assert.False(IsShown("NectarRising"));
                // Sending a bee to the meadow at (1,0) leaves one of the two idle.
                Tap(Tile(1, 0).name);
                Click("HarvestButton(Clone)");
                Assert.Single(UnitManager.Instance().GetIdleWorkerBees());

                // When nectar rises the bee has delivered. A blimp is shown, the meadow is empty,
                // the bee stays busy and the meadow at (2,0) is selected next.
                RunUntil(() => Resource(FieldResource.ResourceType.Nectar) > nectar, 30f);
                Assert.Contains(EngineHost.ActiveObjects(), g => g.GetComponent<BlimpController>() != null);
                Assert.Equal(0f, Tile(1, 0).resources.GetAvailableResources(FieldResource.ResourceType.Nectar));
                Assert.Single(UnitManager.Instance().GetIdleWorkerBees());
                Assert.True(Tile(2, 0).selected);   // the next meadow
                // With harvest coming in, the nectar arrow flips from falling to rising.
                RunUntil(() => IsShown("NectarRising"), 10f);
                Assert.False(IsShown("NectarFalling"));
            }
        }

        [Fact]
        public void ABeeDraggedAfterALongTouchHarvestsTheTile()
        {
            using (new GameHost())
            {
                StartLevel();
                float water = Resource(FieldResource.ResourceType.Water);
                // The 0.3 s hold makes this a long touch on the bee. Tile (3,0) is water, so the
                // water store rises once the bee delivers.
                g_Device.Drag("WorkerBee(Clone)", Tile(3, 0).name, 0.3f);
                EngineHost.RunFrame();
                Assert.Single(UnitManager.Instance().GetIdleWorkerBees());
                RunUntil(() => Resource(FieldResource.ResourceType.Water) > water, 30f);
            }
        }

        [Fact]
        public void AHarvestLastsItsHarvestTimeHoweverLongTheGameHasRun()
        {
            using (new GameHost())
            {
                // well past the first seconds of the program, as in a second level played in one session
                StartLevel(in_Settle: 12f);
                WorkerBee bee = (WorkerBee)UnitManager.Instance().GetIdleWorkerBees()[0];
                // The task goes straight to the bee's AI. Timing starts on entering the harvest
                // state, and the game time until it leaves must equal the nectar harvest time to
                // one decimal.
                bee.AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(Tile(1, 4)));
                RunUntil(() => bee.AIController.GetCurrentState() is HarvestResourcesState, 10f);
                float start = Time.time;
                RunUntil(() => !(bee.AIController.GetCurrentState() is HarvestResourcesState), 5f);
                Assert.Equal(GameParams.globalParameters.GetHarvestParameters(FieldResource.ResourceType.Nectar).harvestTime, Time.time - start, 1);
            }
        }

        [Fact]
        public void ABeeDraggedOntoATowerMansItAndTheDemountButtonFreesIt()
        {
            using (new GameHost())
            {
                StartLevel();
                string tile = Tile(3, 3).name;
                Tap(tile);
                Click("Anchor_0/BuildTowerButton(Clone)");
                Tower tower = TowerAt(3, 3);
                // A fresh tower sleeps until a bee mans it.
                Assert.IsType<TowerSleepState>(tower.AIController.GetCurrentState());

                g_Device.Drag("WorkerBee(Clone)", tile, 0.3f);   // the tower stands on the tile
                RunUntil(() => tower.isMounted, 20f);
                // Two more frames let the tower's AI switch to defense; one of the two idle bees
                // is now on the tower.
                EngineHost.RunFrames(2);
                Assert.IsType<DefenseTowerState>(tower.AIController.GetCurrentState());
                Assert.Single(UnitManager.Instance().GetIdleWorkerBees());

                Tap(tile);
                // Demounting puts the tower back to sleep and returns the bee, so two are idle
                // again.
                Click("DemountWorkerButton(Clone)");
                Assert.False(tower.isMounted);
                Assert.IsType<TowerSleepState>(tower.AIController.GetCurrentState());
                Assert.Equal(2, UnitManager.Instance().GetIdleWorkerBees().Count);
            }
        }

        [Fact]
        public void LevelUpSpendsPollenAndRaisesRangeAndDamage()
        {
            using (new GameHost())
            {
                StartLevel();
                Tower tower = TowerAt(1, 2);
                FriendlyUnitData data = (FriendlyUnitData)tower.unitData;
                // At level 0 the range is 2.5. Level 1 costs 50 (150 → 100) and scales range by 1
                // + 0.5/3, giving 2.5 × 7/6 ≈ 2.917, which the proximity radius matches; the next
                // level costs 75.
                Assert.Equal(2.5f, data.rangeOfInfluence);
                Tap("MGTower(Clone)");
                Assert.Equal("50", Device.FindUI("LevelUpButton(Clone)").GetComponentInChildren<Text>().text);

                Click("LevelUpButton(Clone)");

                Assert.Equal(1, data.level);
                Assert.Equal(100f, Pollen);
                Assert.Equal(2.5f * (1f + 0.5f / 3f), data.rangeOfInfluence, 3);
                Assert.Equal(data.rangeOfInfluence, tower.proximityRadius, 3);
                Assert.Equal("75", Device.FindUI("LevelUpButton(Clone)").GetComponentInChildren<Text>().text);

                g_Device.Click("StartWave");
                // During the wave a Weapon appears, and its damage at level 1 is 10 × (1 + 1/3) ≈
                // 13.33.
                RunUntil(() => UnityEngine.Object.FindObjectOfType<Weapon>() != null, 30f);
                Assert.Equal(10f * (1f + 1f / 3f), UnityEngine.Object.FindObjectOfType<Weapon>().initialDamage, 3);
            }
        }

        [Fact]
        public void AnUnlockedUpgradeReplacesTheTowerWithTheNextType()
        {
            using (new GameHost())
            {
                // The upgrade type is unlocked before the level starts and the hex button feature
                // after it.
                PersistenceManager.UnlockTower(UnitManager.UnitType.MGTower_Upgrade1);
                StartLevel();
                PersistenceManager.UnlockFeature(FeatureType.UpgradeTowerHexButton);
                Tap("MGTower(Clone)");
                Assert.Equal("75", Device.FindUI("Anchor_2/UpgradeTowerButton(Clone)").GetComponentInChildren<Text>().text);

                Click("Anchor_2/UpgradeTowerButton(Clone)");

                // The upgrade costs 75, leaving 75 of 150. The new tower stands on the same tile,
                // keeps its bee and uses stinger fire.
                Assert.Equal(75f, Pollen);
                Tower upgraded = TowerAt(1, 2);
                Assert.Equal(UnitManager.UnitType.MGTower_Upgrade1, upgraded.unitType);
                Assert.True(upgraded.isMounted);
                Assert.Equal(UnitManager.WeaponType.StingerFire, ((FriendlyUnitData)upgraded.unitData).weaponType);
            }
        }

        [Fact]
        public void SellingAfterConfirmationRefundsHalfAndFreesTheTile()
        {
            using (new GameHost())
            {
                StartLevel();
                Tap("MGTower(Clone)");
                Click("SellButton(Clone)");
                // Selling first opens a confirmation dialog with pollen untouched.
                Assert.Equal(150f, Pollen);
                Assert.True(ModalDialogManager.IsDialogActive());

                Click("Yes");

                // Yes refunds half the 50-pollen price, so 150 + 25 = 175. The tile turns back to
                // desert and all three worker bees remain, the manning one included.
                Assert.Equal(175f, Pollen);
                Assert.Equal(HexTile.TileType.Desert, Tile(1, 2).hexTileType);
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<Tower>());
                Assert.Equal(3, UnitManager.Instance().GetRegisteredUnitCount(UnitManager.UnitType.WorkerBee));
            }
        }

        [Fact]
        public void StartingTheWaveEarlyPaysTheSkippedTimeInHoneyDew()
        {
            using (new GameHost())
            {
                Level level = StartLevel();
                // Honey dew is unlocked so the early start can pay out, and more than a second
                // must be left on the countdown.
                PersistenceManager.UnlockFeature(FeatureType.HoneyDew);
                float honeyDew = Resource(FieldResource.ResourceType.HoneyDew);
                float skipped = level.waveLogic.timeToNextWave;
                Assert.True(skipped > 1f);

                g_Device.Click("StartWave");

                // The wave spawns at once, the payout is the skipped seconds rounded and checked
                // to whole units, and the button stops taking clicks.
                Assert.Equal(WaveLogic.State.Spawning, level.waveLogic.state);
                Assert.Equal(honeyDew + Mathf.Round(skipped), Resource(FieldResource.ResourceType.HoneyDew), 0);
                Assert.False(Device.FindUI("StartWave").GetComponent<Button>().interactable);
            }
        }

        [Fact]
        public void FastForwardSpeedsTimeWhileHeld()
        {
            using (new GameHost())
            {
                StartLevel();
                float before = Time.time;
                g_Device.Hold("FastForward", 1f);
                // A one-second hold adds over 1.4 s of game time, so time runs faster while held;
                // after release the scale is 1 again.
                Assert.True(Time.time - before > 1.4f);
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void AKilledEnemyDropsHoneyDewThatATapCollects()
        {
            using (new GameHost())
            {
                StartLevel();
                PersistenceManager.UnlockFeature(FeatureType.HoneyDew);
                // A drop chance of 1 makes every killed hornet thief drop honey dew.
                GameParams.unitDB.GetEnemyUnitData(UnitManager.UnitType.Enemy_HornetThief).honeyDewDropChance = 1f;
                g_Device.Click("StartWave");
                float honeyDew = Resource(FieldResource.ResourceType.HoneyDew);
                RunUntil(() => UnityEngine.Object.FindObjectOfType<ResourcePickup>() != null, 30f);
                EngineHost.RunSeconds(2f);

                Tap("ResourcePickup(Clone)");

                // Tapping the pickup adds 5 honey dew.
                Assert.Equal(honeyDew + 5f, Resource(FieldResource.ResourceType.HoneyDew));
            }
        }

        [Fact]
        public void TheCameraPansOnADragAndZoomsWithinItsLimits()
        {
            using (new GameHost())
            {
                StartLevel();
                Transform camera = Camera.main.transform;
                Vector3 pivot = camera.root.position;
                g_Device.Drag(Tile(4, 3).name, Tile(1, 0).name);
                EngineHost.RunFrames(2);
                // Dragging across tiles moves the camera's root by more than a unit.
                Assert.True(Vector3.Distance(pivot, camera.root.position) > 1f);

                g_Device.Pinch(300f);
                float near = Vector3.Distance(camera.position, camera.root.position);
                g_Device.Wheel(-5f);
                float far = Vector3.Distance(camera.position, camera.root.position);
                // Pinching in and wheeling out change the camera's distance from its root. The
                // pinch ends nearer than the wheel, and both stay within 5 to 7.3.
                Assert.True(near < far);
                Assert.InRange(near, 5f, 7.3f);
                Assert.InRange(far, 5f, 7.3f);
            }
        }
    }
}
