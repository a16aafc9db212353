/*
 * Follows the game's script sequences through real levels, read by Sequences() as the comma-joined
 * names under ScriptSequenceManager. StartLevel loads a LevelFile, with an optional changed level
 * number, and stops at the intro; SkipIntro clears it and waits out the input pause. Tests then
 * drive play with the Device, task commands and EngineHost while asserting on the task text, saved
 * tutorial events and the profile. The last test loads each special task prefab alone and feeds it
 * events through Send, which uses reflection to raise a game event's handlers for that task only.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using static Tests.GameHost;

namespace Tests
{
    // Script sequences: the intro dialog, the start level's tutorial, victory and defeat, tutorial events, special tasks.
    public class ScriptSequenceTests
    {
        /// <summary>
        /// The printout is discarded; these tests read UI objects, sequences and the profile
        /// directly.
        /// </summary>
        private static readonly Device g_Device = new Device(TextWriter.Null);

        // Loads a level as a level button does and runs until its intro dialog shows.
        private static void StartLevel(string in_LevelPath, int in_LevelNumber = 0)
        {
            Scenes.Register();
            EngineHost.LoadScene("menu");
            EngineHost.RunFrames(2);
            LevelFile file = Resources.Load<LevelFile>(in_LevelPath);
            // Only a positive number overrides the loaded asset's levelNumber, which lets
            // Levels/Level02 play as level 3, 8 or 14; 0 keeps the file's own number.
            if (in_LevelNumber > 0)
                file.levelNumber = in_LevelNumber;
            LevelManager.Instance.LoadLevel(file);
            // The intro is left showing, so each test decides when and how to end it.
            RunUntil(() => IsShown("SpeechBox"), 10f);
        }

        // Skips the intro dialog; input is refused for a while after a sequence ends.
        private static void SkipIntro()
        {
            g_Device.Click("SkipDialogButton");
            RunUntil(() => Level.Instance().isLevelStarted, 3f);
            // The 2 s cover that pause, so the test's next clicks are not lost.
            EngineHost.RunSeconds(2f);
        }

        // The running sequences, bottom to top, by controller name.
        private static string Sequences()
        {
            // Names come from the ScriptSequence components under the ScriptSequenceManager
            // object, e.g. "LevelScript,FirstWaterBoost" while a water boost hint runs over the
            // level script.
            return string.Join(",", GameObject.Find("ScriptSequenceManager").GetComponentsInChildren<ScriptSequence>().Select(s => s.name));
        }

        private static int Bees() { return UnitManager.Instance().GetUnitsOfType(UnitManager.UnitType.WorkerBee).Count; }

        private static ResourceContainer Stock() { return Level.Instance().GetResources(); }

        [Fact]
        public void TheIntroDialogTypesItsPagesTurnsThemOnATapAndCanBeSkipped()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level01");
                Text label = Device.FindUI("SpeechBox").GetComponentInChildren<Text>();
                TypedTextEffect typed = label.GetComponent<TypedTextEffect>();
                // After 1.5 s the first page is partly typed, at least one character and not all;
                // the level has not started while the dialog talks.
                EngineHost.RunSeconds(1.5f);
                string page = label.text;
                Assert.StartsWith("Welcome, keeper of the hive!", page);
                Assert.InRange(typed.CharacterCount, 1, page.Length - 1);
                Assert.False(Level.Instance().isLevelStarted);

                // A first tap finishes typing the page; a second turns to the next page, which
                // starts typing again from a few characters.
                g_Device.Click("SpeechBox");
                EngineHost.RunSeconds(0.6f);
                Assert.Equal(page.Length, typed.CharacterCount);
                g_Device.Click("SpeechBox");
                EngineHost.RunSeconds(0.2f);
                Assert.StartsWith("towers along the path", label.text);
                Assert.InRange(typed.CharacterCount, 1, 10);

                // Skip ends the dialog and starts the level, and the Tutorial sequence is then the
                // only one left.
                g_Device.Click("SkipDialogButton");
                RunUntil(() => Level.Instance().isLevelStarted, 3f);
                Assert.False(IsShown("SpeechBox"));
                Assert.False(CharacterDialog.isActive);
                RunUntil(() => Sequences() == "Tutorial", 1f);
            }
        }

        [Fact]
        public void TheStartLevelTutorialWaitsForTheHornetsInViewTeachesTheLongTouchRescuesTheBeesWinsFadesAndLoadsTheNextLevelWhereTheFirstBoostWaits()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level01");
                SkipIntro();
                // only the camera moves until the hornets' hill is near the middle of the view; the clock waits meanwhile
                Assert.Equal("Find the hornets: drag the map until their hill is in the middle.", Task());
                // Before the hornets are found, StartWave and CreateWorker do nothing: after 30 s
                // the wave still waits, the task is unchanged and the bee count is the same.
                int bees = Bees();
                g_Device.Click("StartWave");
                g_Device.Click("CreateWorker");
                EngineHost.RunSeconds(30f);
                Assert.Equal(WaveLogic.State.WaitingForWave, Level.Instance().waveLogic.state);
                Assert.Equal("Find the hornets: drag the map until their hill is in the middle.", Task());
                Assert.Equal(bees, Bees());
                FindTheHornets(g_Device);
                RunUntil(() => Task() == "Start the first wave.", 3f);

                // the first wave waits however long the player takes to start it
                EngineHost.RunSeconds(30f);
                Assert.Equal(WaveLogic.State.WaitingForWave, Level.Instance().waveLogic.state);
                // The StartWave button is enabled and highlighted, while a CreateWorker click
                // still adds no bee.
                Assert.True(Device.FindUI("StartWave").GetComponent<Button>().interactable);
                Assert.True(GameObject.Find("Highlight").GetComponent<RawImage>().enabled);
                g_Device.Click("CreateWorker");
                Assert.Equal(bees, Bees());
                g_Device.Click("StartWave");
                RunUntil(() => Task() == "Your tower stops the hornets.", 10f);

                // the new bee is marked; holding it shows the finger hint from it to the meadow, letting go hides it
                RunUntil(() => Task() == "Touch and hold the marked bee.", 30f);
                // When the hold task shows, the first wave is over and the tutorial has added one
                // bee, the marked one.
                Assert.Equal(1, Level.Instance().waveLogic.currentWaveIndex);
                Assert.Equal(bees + 1, Bees());
                MobileUnit marked = (MobileUnit)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.WorkerBee, true);
                // The bee's collider centre is turned into a screen point so the mouse can be held
                // down on it.
                Vector3 bee = Camera.main.WorldToScreenPoint(marked.GetComponent<Collider>().bounds.center);
                EngineHost.SetMouse(bee, true);
                RunUntil(() => Task() == "Now drag it onto a meadow.", 3f);
                TouchGestureVisualization finger = UnityEngine.Object.FindObjectOfType<TouchGestureVisualization>();
                Vector3 meadow = Camera.main.WorldToScreenPoint(Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(2, 4)).transform.position);
                // The finger hint is compared in screen space against the meadow's screen point
                // with z set to 0, within 1 unit.
                RunUntil(() => Vector3.Distance(finger.transform.position, new Vector3(meadow.x, meadow.y, 0f)) < 1f, 3f);
                EngineHost.SetMouse(bee, false);
                RunUntil(() => Task() == "Touch and hold the marked bee.", 3f);
                // Unity's == reports a destroyed object as null, so this checks that letting go
                // removed the hint.
                Assert.True(finger == null);
                // The marker is dragged onto the meadow at (2, 4) over 0.3 s, which starts the
                // nectar task.
                g_Device.Drag("WorkerBee(Clone)/Marker", Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(2, 4)).name, 0.3f);
                RunUntil(() => Task() == "Collect 60 nectar.", 3f);

                // once the bee has brought the nectar, the next wave is called and every bee, the tower's too, flies to the rescue on the field
                RunUntil(() => Task() == "Start the next wave.", 60f);
                Tower tower = (Tower)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.MGTower);
                g_Device.Click("StartWave");
                // Starting the second wave takes the bee out of the tower; the task counts the
                // bees still to save, from 4 down to 0.
                RunUntil(() => Task() == "A hornet fighter! Bees still to bring to safety: 4", 3f);
                Assert.False(tower.isMounted);
                GameObject rescue = GameObject.Find("BeeRescue(Clone)");
                // The rescue point is placed at the centre of tile (4, 3).
                Assert.Equal(Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(4, 3)).transform.position, rescue.transform.position);
                RunUntil(() => Task() == "A hornet fighter! Bees still to bring to safety: 0", 20f);
                Assert.Equal(0, Bees());

                // the level is saved as won without the victory screen, the screen fades out and the next level loads
                RunUntil(() => Level.Instance().completed, 1f);
                Assert.True(PersistenceManager.IsLevelCompleted("IntroLevel"));
                // No Victory sequence is pushed: Tutorial is still alone while the fade overlay
                // turns fully opaque and TutorialLevel2 loads.
                Assert.Equal("Tutorial", Sequences());
                RunUntil(() => EngineHost.ActiveObjects().Any(g => g.name == "FadeOverlay" && g.GetComponent<Image>().color.a == 1f), 5f);
                RunUntil(() => Level.Instance() != null && Level.Instance().CurrentLevelFile.id == "TutorialLevel2", 15f);

                // there the first water boost's hint asks for the boost after its talk and waits until the level is boosted
                RunUntil(() => IsShown("SpeechBox"), 10f);
                SkipIntro();
                // 50 water lets the level be boosted, which pushes the FirstWaterBoost hint over
                // LevelScript.
                Stock().AddResources(FieldResource.ResourceType.Water, 50f);
                RunUntil(() => Sequences() == "LevelScript,FirstWaterBoost", 3f);
                g_Device.Click("SkipDialogButton");
                RunUntil(() => Task() == "Tap the boost button.", 3f);
                // After 3 s without a boost the hint still waits; the Boost click pops it and the
                // level is then boosted.
                EngineHost.RunSeconds(3f);
                Assert.Equal("LevelScript,FirstWaterBoost", Sequences());
                g_Device.Click("Boost");
                RunUntil(() => Sequences() == "LevelScript", 3f);
                Assert.True(Level.Instance().IsBoosted());
            }
        }

        [Fact]
        public void TheRescueTakesInTheWorkerBeesThatReachIt()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level02");
                SkipIntro();
                HexTile meadow = Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(2, 4));
                // A rescue point is placed on the meadow by hand, so this test does not go through
                // the tutorial.
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Game/BeeRescue"), meadow.transform.position, Quaternion.identity);
                int rescued = 0;
                BeeRescueController.DelegateOnBeeRescued count = b => rescued++;
                // OnBeeRescued is static, so the counter is removed in finally and counts no bees
                // in later tests.
                BeeRescueController.OnBeeRescued += count;
                try
                {
                    // Just the first idle bee is sent; the second stays away and must still be
                    // active, so one bee rescued means one bee taken in.
                    WorkerBee bee = (WorkerBee)UnitManager.Instance().GetIdleWorkerBees()[0], other = (WorkerBee)UnitManager.Instance().GetIdleWorkerBees()[1];
                    bee.AIController.ExecuteTaskCommand(new GoToTileTaskCommand(meadow));
                    RunUntil(() => !bee.gameObject.activeSelf, 15f);
                    Assert.Equal(1, rescued);
                    Assert.True(other.gameObject.activeSelf);
                }
                finally
                {
                    BeeRescueController.OnBeeRescued -= count;
                }
            }
        }

        [Fact]
        public void TheHoneyDewForestsScriptUnlocksTheFeaturesItBringsIn()
        {
            using (new GameHost())
            {
                FeatureType[] features = { FeatureType.HoneyDew, FeatureType.UpgradeTowerHexButton, FeatureType.ScorpionButton, FeatureType.DungBallButton,
                    FeatureType.NinjaWaspButton, FeatureType.Shop, FeatureType.Shop_Keys, FeatureType.Shop_DungBeetleBall, FeatureType.Shop_BlackNinjaWasp,
                    FeatureType.Research, FeatureType.Research_Permanent };
                StartLevel("Levels/Level03");
                Assert.Equal("HoneyDewForest", Level.Instance().CurrentLevelFile.id);
                // None of the eleven features is unlocked before the intro is skipped; all of them
                // are after it, and the three premium buttons show.
                Assert.DoesNotContain(features, PersistenceManager.IsFeatureUnlocked);
                SkipIntro();
                Assert.All(features, feature => Assert.True(PersistenceManager.IsFeatureUnlocked(feature), feature.ToString()));
                Assert.True(IsShown("Scorpion") && IsShown("DungBeetleBall") && IsShown("BlackNinjaWasp"));
                HexGrid grid = Level.Instance().GetHexGrid();
                Unit watchTower = UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.WatchTower);
                // the towers in the west are off the screen at first (a tap there would meet the tower east of it): the map is dragged to them
                Assert.Throws<DeviceException>(() => g_Device.Tap(grid.GetHexTile(watchTower.coords).name));
                // Dragging from (6, 4) to (13, 4) moves the view; a second later the watch tower's
                // tile can be tapped and its hex menu offers the upgrade button.
                g_Device.Drag(grid.GetHexTile(new AxialCoords(6, 4)).name, grid.GetHexTile(new AxialCoords(13, 4)).name);
                EngineHost.RunSeconds(1f);
                g_Device.Tap(grid.GetHexTile(watchTower.coords).name);
                EngineHost.RunSeconds(0.5f);
                Assert.True(IsShown("UpgradeTowerButton(Clone)") && watchTower.GetComponent<HexMenuContextObject>().hexMenu != null);

                // honey dew harvested in the forest shows in the HUD
                HexTile forest = grid.GetHexTile(new AxialCoords(10, 1));
                ((WorkerBee)UnitManager.Instance().GetIdleWorkerBees()[0]).AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(forest));
                RunUntil(() => Device.FindUI("HoneyDewGain").GetComponent<Text>().text == "+10", 30f);
            }
        }

        [Fact]
        public void TheTwoRoadsScriptSendsHornetsDownTheSecondRoadUntilATowerStandsThenWarnsAndSendsTheNinjaWasp()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level02");
                // The spawner with ID 2 feeds the second road; counting is hooked up before the
                // intro is skipped so the first two thieves are counted too.
                EnemySpawner second = UnityEngine.Object.FindObjectsOfType<EnemySpawner>().Single(s => s.ID == 2);
                int thieves = 0;
                second.OnUnitSpawned += (unit, spawner) => thieves += unit.unitType == UnitManager.UnitType.Enemy_HornetThief ? 1 : 0;
                SkipIntro();
                // before the first wave, two thieves come down the second road; once they are gone the task asks for a tower
                Assert.Equal(0, Level.Instance().waveLogic.currentWaveIndex);
                Assert.Equal(2, thieves);
                RunUntil(() => Task() == "Build a tower by the second road.", 10f);
                // until one is built, another thief follows each one that is gone
                RunUntil(() => thieves == 4, 30f);
                // A tower is built on tile (3, 3) through its hex menu, after which the task text
                // is empty.
                HexTile tile = Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(3, 3));
                g_Device.Tap(tile.name);
                EngineHost.RunSeconds(0.5f);
                g_Device.Click("Anchor_0/BuildTowerButton(Clone)");
                RunUntil(() => Task() == "", 5f);

                // the new tower has no bee: the first honey pot lost brings the warning with its sound, and the game waits for its answer
                RunUntil(() => IsShown("OK"), 60f);
                // The first honey pot lost, 3 down to 2, shows the warning with the low nectar UI
                // sound and holds time at 0 until OK.
                Assert.Equal(2, Level.Instance().currentHealthPoints);
                Assert.StartsWith("The hornets carried off a honey pot!", Device.FindUI("ModalDialog(Clone)/Message").GetComponent<Text>().text);
                Assert.Contains(AudioManager.GetActiveAudioSourceControllers(SoundCategory.CategoryType.UI), c => c.currentSoundType == SoundType.UI_LowNectarWarning);
                Assert.Equal(0f, Time.timeScale);
                g_Device.Click("OK");
                // the last honey pot but one: the ninja wasp attacks for free and one more is given
                RunUntil(() => PersistenceManager.GetPremiumItemAmount(PremiumItemType.BlackNinjaWasp) == 1, 60f);
                Assert.Equal(1, Level.Instance().currentHealthPoints);
                Assert.Contains(AudioManager.GetActiveAudioSourceControllers(SoundCategory.CategoryType.Game), c => c.currentSoundType == SoundType.Game_NinjaWasp_Start);
            }
        }

        [Fact]
        public void TheHoneyDewForestsScriptTakesThePlayerFromTheFactoryToTheHornetHeadquartersAndWins()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level03");
                SkipIntro();
                Level level = Level.Instance();
                HexGrid grid = level.GetHexGrid();
                // Turns offset coordinates (x, y) into the axial ones the grid looks tiles up by.
                Func<int, int, HexTile> at = (x, y) => grid.GetHexTile(AxialCoords.FromOffsetCoords(new OffsetCoords(x, y)));
                // (tutorial dialogs are skipped as they show)
                Action<string, float> taskShows = (text, seconds) => UnitTests.RunUntil(() => Task() == text, seconds);
                WorkerBee[] bees = UnityEngine.Object.FindObjectsOfType<WorkerBee>();
                // Three bees are set to harvest the tiles at offset (5, 1), (8, 1) and (10, 1)
                // before the script moves on.
                bees[0].AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(at(5, 1)));
                bees[1].AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(at(8, 1)));
                bees[2].AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(at(10, 1)));
                // Cleared so the later check shows the script itself activating the scorpion.
                ScorpionButton.isActivated = false;

                // the factory goes up; once it stands, its pesticide starts at once; the plane then sprays the fields
                Assert.Equal("A factory is going up in the south-west.", Task());
                // Tile (3, 10) is a forest before the pesticide; after the plane it is a polluted
                // forest, (3, 8) is a polluted desert and (1, 2) is blocked by pesticide.
                Assert.Equal(HexTile.TileType.Forest, at(3, 10).hexTileType);
                taskShows("A plane sprays pesticide on the fields!", 60f);
                Assert.Equal(HexTile.TileType.PollutedDesert, at(3, 8).hexTileType);
                taskShows("Roll the dung ball into the hornets.", 30f);
                Assert.Equal(HexTile.TileType.PollutedForest, at(3, 10).hexTileType);
                Assert.True(grid.IsTileBlocked(new AxialCoords(1, 2), BlockFlags.BLOCKED_BY_PESTICIDE));

                // the infested bee has come by: after the ball, the scorpion is called for
                g_Device.Drag(grid.GetHexTile(new AxialCoords(6, 5)).name, grid.GetHexTile(new AxialCoords(10, 5)).name); // the ball's target into view
                g_Device.Drag("DungBeetleBall(Clone)", at(5, 5).name);
                taskShows("The infection spreads: send the scorpion to heal the bees.", 5f);
                // The script activates the scorpion button before asking for it.
                Assert.True(ScorpionButton.isActivated);
                EngineHost.RunSeconds(2f);
                g_Device.Click("Scorpion");
                UnitTests.RunUntil(() => Task().StartsWith("Pollinate"), 5f);
                // The pollination task counts down from 3 fields, reaching 2 within 90 s.
                Assert.Equal("Pollinate 3 fields.", Task());
                taskShows("Pollinate 2 fields.", 90f);

                // the honey dew from the forest is enough: the saved honey dew is topped up for an upgrade, and an upgrade pressed
                taskShows("Build a heavy tower and press its upgrade button.", 120f);
                Assert.True(level.GetResources().GetAvailableResources(FieldResource.ResourceType.HoneyDew) >= 10f);
                // When the heavy tower task shows, the level holds at least 10 honey dew and the
                // profile's honey dew reads 80.
                Assert.Equal(80, PersistenceManager.GetHoneyDewAmount());
                EngineHost.RunSeconds(2f);
                g_Device.Drag(at(12, 7).name, at(8, 2).name); // the headquarters' side into view
                EngineHost.RunSeconds(1f);
                // The same tile is tapped twice: Anchor_1 builds the heavy tower, then Anchor_2
                // upgrades it; the CloseResearch click closes the research menu left open.
                g_Device.Tap(at(14, 10).name);
                EngineHost.RunSeconds(0.5f);
                g_Device.Click("Anchor_1/BuildTowerButton(Clone)");
                EngineHost.RunSeconds(1f);
                g_Device.Tap(at(14, 10).name);
                EngineHost.RunSeconds(0.5f);
                g_Device.Click("Anchor_2/UpgradeTowerButton(Clone)");
                taskShows("Destroy the hornets' headquarters in the south-east.", 5f);
                g_Device.Click("CloseResearch");

                // a bee in the new tower destroys the headquarters, which wins the level before its last wave
                UnityEngine.Object.FindObjectsOfType<Tower>().Single(t => t.coords == at(14, 10).coords).MountWorkerBee(level.ProduceMobileUnit(UnitManager.UnitType.WorkerBee));
                UnitTests.RunUntil(() => level.completed, 30f);
                Assert.Equal(1, level.waveLogic.currentWaveIndex);
                Assert.True(IsShown("Victory"));
            }
        }

        [Fact]
        public void VictoryAndDefeatPushTheirSequencesAndContinuingPopsTheFailedOne()
        {
            using (new GameHost())
            {
                // 100 honey dew in the profile are what the PayHoneyDew click on the defeat screen
                // spends.
                PersistenceManager.SetHoneyDewAmount(100);
                StartLevel("Levels/Level02");
                SkipIntro();
                Assert.Equal("LevelScript", Sequences());
                // A forced failure pushes Failed over LevelScript; paying pops it and the level
                // runs again.
                Level.Instance().LevelFailed();
                RunUntil(() => IsShown("Defeat"), 3f);
                Assert.Equal("LevelScript,Failed", Sequences());

                g_Device.Click("PayHoneyDew");
                RunUntil(() => Sequences() == "LevelScript", 3f);
                Assert.True(Level.Instance().running);

                // LevelCompleted pushes Victory at once, before any frame runs.
                Level.Instance().LevelCompleted();
                Assert.Equal("LevelScript,Victory", Sequences());
                // the label that brought up the defeat screen brings up the victory's too
                RunUntil(() => IsShown("LevelSelection"), 5f);
            }
        }

        [Fact]
        public void TutorialEventsFireOnceOnTheirGameEventsWaitWhileTheDialogTalksAndAreSaved()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level02");
                SkipIntro();
                // 3 nectar counts as short, which fires FirstNectarShort and saves it as
                // triggered.
                Stock().SetAvailableResources(FieldResource.ResourceType.Nectar, 3f);
                EngineHost.RunSeconds(1f);
                Assert.Equal("LevelScript,FirstNectarShort", Sequences());
                Assert.True(PersistenceManager.WasTutorialEventTriggered(TutorialEvent.TutorialEventType.FirstNectarShort));

                // While that dialog talks, 50 water and nectar at 0 fire FirstWaterBoost and
                // FirstNectarEmpty; both are saved at once but wait, and falling back to 3 does
                // not fire FirstNectarShort again.
                Stock().AddResources(FieldResource.ResourceType.Water, 50f);
                Stock().SetAvailableResources(FieldResource.ResourceType.Nectar, 0f);
                Stock().SetAvailableResources(FieldResource.ResourceType.Nectar, 10f);
                Stock().SetAvailableResources(FieldResource.ResourceType.Nectar, 3f);
                EngineHost.RunSeconds(3f);
                Assert.Equal("LevelScript,FirstNectarShort", Sequences());
                Assert.True(PersistenceManager.WasTutorialEventTriggered(TutorialEvent.TutorialEventType.FirstWaterBoost));
                Assert.True(PersistenceManager.WasTutorialEventTriggered(TutorialEvent.TutorialEventType.FirstNectarEmpty));
                Assert.False(PersistenceManager.WasTutorialEventTriggered(TutorialEvent.TutorialEventType.FirstHeavyTower));

                // Once the dialog shows its Continue button, a tap ends it and the two waiting
                // events follow in the order they fired.
                RunUntil(() => EngineHost.ActiveObjects().Any(g => g.name == "Continue" && g.transform.parent.name == "SpeechBox"), 10f);
                g_Device.Click("SpeechBox");
                RunUntil(() => Sequences() != "LevelScript,FirstNectarShort", 3f);
                Assert.EndsWith("FirstWaterBoost,FirstNectarEmpty", Sequences());
            }
        }

        [Fact]
        public void TheHeavyTowerPollinationAndCageTutorialsFireOnceOnPlayAndAreSaved()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level03");
                SkipIntro();
                // Spawning is stopped so no wave gets in the way of the tutorials.
                Level.Instance().SetSpawnUpdatingEnabled(false);
                HexGrid grid = Level.Instance().GetHexGrid();
                // Waits for the named sequence over Level03Script, checks that its event was
                // saved, skips it and waits 2 s for input to return.
                Action<string, TutorialEvent.TutorialEventType> shownOnce = (name, type) =>
                {
                    RunUntil(() => Sequences() == "Level03Script," + name, 20f);
                    Assert.True(PersistenceManager.WasTutorialEventTriggered(type));
                    g_Device.Click("SkipDialogButton");
                    RunUntil(() => Sequences() == "Level03Script", 3f);
                    EngineHost.RunSeconds(2f);
                };

                // a bee mans a heavy tower
                Tower heavy = (Tower)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.HeavyTower);
                MobileUnit bee = heavy.workerBee;
                // The heavy tower's bee is taken out and sent back by a task command, so the
                // mounting happens in play.
                heavy.DemountWorkerBee();
                bee.AIController.ExecuteTaskCommand(new MountTowerTaskCommand(heavy));
                shownOnce("FirstHeavyTower", TutorialEvent.TutorialEventType.FirstHeavyTower);

                // a bee harvests a meadow until it pollinates the desert beside it
                HexTile meadow = grid.GetHexTile(AxialCoords.FromOffsetCoords(new OffsetCoords(5, 1)));
                WorkerBee worker = (WorkerBee)UnitManager.Instance().GetIdleWorkerBees()[0];
                worker.AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(meadow));
                shownOnce("FirstPollinate", TutorialEvent.TutorialEventType.FirstPollinate);

                // a hornet on a bee's tile cages it
                WorkerBee caged = (WorkerBee)UnitManager.Instance().GetIdleWorkerBees()[0];
                // A hornet soldier is created on the idle bee's tile, which cages that bee.
                UnitManager.Instance().CreateEnemyUnit(UnitManager.UnitType.Enemy_HornetSoldier).coords = caged.coords;
                shownOnce("BeeInCage", TutorialEvent.TutorialEventType.BeeInCave);
                Assert.True(caged.isCaged);

                // none fires again
                heavy.DemountWorkerBee();
                heavy.MountWorkerBee(bee);
                // Remounting, refilling the meadow to level 1 and caging the worker directly
                // repeat all three triggers, yet Level03Script stays alone.
                grid.GetHexTile(meadow.coords).resources.SetAvailableResourceLevel(1f);
                EngineHost.RunSeconds(15f);
                worker.PutInCage(worker.transform);
                EngineHost.RunSeconds(1f);
                Assert.Equal("Level03Script", Sequences());
                Assert.True(worker.isCaged);
            }
        }

        [Fact]
        public void TutorialEventsFollowTheLevelNumber()
        {
            using (new GameHost())
            {
                // the start level has none
                StartLevel("Levels/Level01");
                SkipIntro();
                // 3 nectar fires no hint in the start level, so Tutorial stays alone.
                Stock().SetAvailableResources(FieldResource.ResourceType.Nectar, 3f);
                EngineHost.RunSeconds(1f);
                Assert.Equal("Tutorial", Sequences());

                // level 3 hints at towers without a bee when a wave starts (the script's hornets may cage that bee first)
                PersistenceManager.SetTutorialEventTriggered(TutorialEvent.TutorialEventType.BeeInCave, true);
                StartLevel("Levels/Level02", 3);
                SkipIntro();
                ((Tower)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.MGTower)).DemountWorkerBee();
                RunUntil(() => Sequences().EndsWith("MountTowerHint"), 10f);

                // levels 8 and 14 give their premium item once
                StartLevel("Levels/Level02", 8);
                // Starting level 8 twice still leaves 1 dung beetle ball; level 14 gives 1 ninja
                // wasp and the ball count stays 1.
                StartLevel("Levels/Level02", 8);
                Assert.Equal(1, PersistenceManager.GetPremiumItemAmount(PremiumItemType.DungBeetleBall));
                StartLevel("Levels/Level02", 14);
                Assert.Equal(1, PersistenceManager.GetPremiumItemAmount(PremiumItemType.BlackNinjaWasp));
                Assert.Equal(1, PersistenceManager.GetPremiumItemAmount(PremiumItemType.DungBeetleBall));
            }
        }

        [Fact]
        public void TheSpecialTaskGivesTheThirdStarOnlyWhenItIsMet()
        {
            // The start level's task: two new worker bees; the tutorial gives one, the player builds the other.
            foreach (bool build in new[] { true, false })
            {
                using (new GameHost())
                {
                    StartLevel("Levels/Level01");
                    SkipIntro();
                    FindTheHornets(g_Device);
                    g_Device.Click("StartWave");
                    RunUntil(() => Task() == "Your tower stops the hornets.", 10f);
                    // When build is true the player adds the second bee with CreateWorker; the
                    // saved special task star follows that choice.
                    if (build)
                        g_Device.Click("CreateWorker");
                    FinishTheTutorial(g_Device);
                    LevelCompletionData data;
                    Assert.True(PersistenceManager.GetLevelCompletionData("IntroLevel", out data));
                    Assert.Equal(build, data.starData.specialTaskStarUnlocked);
                }
            }
            // Level02's task: pollen fields harvested bare ten times; two bees sent to its fields go from field to field.
            using (new GameHost())
            {
                StartLevel("Levels/Level02");
                SkipIntro();
                Level.Instance().SetSpawnUpdatingEnabled(false);
                // Level02's SpecialLevelTask object carries SpecialTaskLevel18, the pollen task
                // whose count EachSpecialTaskCountsWhatItsClassCounts checks.
                SpecialTaskBase task = GameObject.Find("SpecialLevelTask").GetComponent<SpecialTaskLevel18>();
                g_Device.Drag(Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(4, 3)).name, BeeHive.Instance().name); // both fields into view
                EngineHost.RunSeconds(1f);
                // Taps tiles (4, 3) and (5, 3) in turn and sends a bee to each through the
                // HarvestButton.
                for (int q = 4; q < 6; q++)
                {
                    g_Device.Tap(Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(q, 3)).name);
                    EngineHost.RunSeconds(0.5f);
                    g_Device.Click("HarvestButton(Clone)");
                    EngineHost.RunSeconds(1f);
                }
                // Not met straight away, met within 60 s; completing the level then saves the
                // special task star for TutorialLevel2.
                Assert.False(task.CheckTaskCompleted());
                RunUntil(() => task.CheckTaskCompleted(), 60f);
                Level.Instance().LevelCompleted();
                LevelCompletionData data;
                Assert.True(PersistenceManager.GetLevelCompletionData("TutorialLevel2", out data));
                Assert.True(data.starData.specialTaskStarUnlocked);
            }
        }

        // Sends a game event (a static one of a type, or one of an object) to the special task only, as its source raises it.
        private static void Send(SpecialTaskBase in_Task, object in_Source, string in_Event, params object[] in_Args)
        {
            // A Type source means a static event read with a null target; any other source is an
            // object whose own instance field is read.
            Type type = in_Source as Type ?? in_Source.GetType();
            // The event's delegate is read from its private field of the same name, static or
            // instance.
            Delegate handlers = (Delegate)type.GetField(in_Event, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(in_Source is Type ? null : in_Source);
            // Only handlers whose Target is the task run, so other listeners in the level do not
            // react; DynamicInvoke needs in_Args to match the handler's parameters.
            foreach (Delegate handler in handlers.GetInvocationList().Where(d => d.Target == (object)in_Task))
                handler.DynamicInvoke(in_Args);
        }

        /// <summary>
        /// Returns the Building component of the unit prefab, not a tower placed in the level.
        /// </summary>
        private static Building Tower(string in_Type) { return Resources.Load<GameObject>("Units/" + in_Type).GetComponent<Building>(); }

        [Fact]
        public void EachSpecialTaskCountsWhatItsClassCounts()
        {
            using (new GameHost())
            {
                StartLevel("Levels/Level01");
                SkipIntro();
                HexTile[] tiles = UnityEngine.Object.FindObjectsOfType<HexTile>();
                HexTile field = tiles.First(t => t.hexTileType == HexTile.TileType.Field), desert = tiles.First(t => t.hexTileType == HexTile.TileType.Desert);
                MobileUnit bee = (MobileUnit)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.WorkerBee);
                // A dung beetle ball instance serves as the source object of OnDungBallLaunched.
                DungBeetleBall ball = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Game/DungBeetleBall")).GetComponent<DungBeetleBall>();
                Type um = typeof(UnitManager), level = typeof(Level);
                Func<string, SpecialTaskBase> load = name =>
                {
                    // Each task is instantiated from Levels/SpecialTasks and given one frame, so
                    // its start-up has run before events are sent.
                    SpecialTaskBase loaded = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Levels/SpecialTasks/" + name)).GetComponent<SpecialTaskBase>();
                    EngineHost.RunFrame();
                    return loaded;
                };
                // The message names the task and the expected outcome when an assert fails.
                Action<SpecialTaskBase, bool> expect = (t, met) => Assert.True(t.CheckTaskCompleted() == met, t.name + " should be " + (met ? "met" : "not met"));

                SpecialTaskBase task = load("TestTask");
                // TestTask: a bee's registration leaves it unmet; a heavy tower's meets it.
                Send(task, um, "OnUnitRegistered", bee); expect(task, false);
                Send(task, um, "OnBuildingRegistered", Tower("HeavyTower")); expect(task, true);
                task = load("SpecialTaskLevel2");
                // SpecialTaskLevel2: one registered unit is not enough; two meet it.
                Send(task, um, "OnUnitRegistered", bee); expect(task, false);
                Send(task, um, "OnUnitRegistered", bee); expect(task, true);
                task = load("SpecialTaskLevel3");
                Building tower = (Building)UnitManager.Instance().GetUnitOfType(UnitManager.UnitType.MGTower);
                // SpecialTaskLevel3: the registered tower levels up to 3 three times; it is met
                // only after the third.
                Send(task, um, "OnBuildingRegistered", tower);
                for (int i = 0; i < 3; i++)
                {
                    expect(task, false);
                    Send(task, tower.unitData, "OnUnitLevelUp", tower.unitData, 3);
                }
                expect(task, true);
                task = load("SpecialTaskLevel4");
                // 99 honey dew do not meet it; after another event of 100 it is met.
                Send(task, level, "OnHoneyDewAdded", 99f); expect(task, false);
                Send(task, level, "OnHoneyDewAdded", 100f); expect(task, true);
                task = load("SpecialTaskLevel05");
                // 14 pollinations fall short; the 15th meets it.
                for (int i = 0; i < 14; i++)
                    Send(task, typeof(PollinateNeighbor), "OnPollinate", field);
                expect(task, false);
                Send(task, typeof(PollinateNeighbor), "OnPollinate", field); expect(task, true);
                task = load("SpecialTaskLevel06");
                // SpecialTaskLevel06 starts unmet, and a boost start meets it.
                expect(task, false);
                Send(task, level, "OnBoostStarted"); expect(task, true);
                task = load("SpecialTaskLevel07");
                // One dung ball launch meets the task and a second undoes it; the cage task below
                // behaves the same way.
                Send(task, ball, "OnDungBallLaunched"); expect(task, true);
                Send(task, ball, "OnDungBallLaunched"); expect(task, false);
                task = load("SpecialTaskLevel08");
                Send(task, typeof(WorkerBee), "OnBeeInCage", bee); expect(task, true);
                Send(task, typeof(WorkerBee), "OnBeeInCage", bee); expect(task, false);
                task = load("SpecialTaskLevel09");
                // An upgraded stinger tower meets SpecialTaskLevel09; a heavy tower registered
                // afterwards undoes it.
                Send(task, um, "OnBuildingRegistered", Tower("MGTower_Upgrade1")); expect(task, true);
                Send(task, um, "OnBuildingRegistered", Tower("HeavyTower")); expect(task, false);
                task = load("SpecialTaskLevel10");
                // Five towers registered, one deregistered and one more registered make five again
                // and meet it; a sixth undoes it.
                for (int i = 0; i < 5; i++)
                    Send(task, um, "OnBuildingRegistered", Tower("MGTower"));
                Send(task, um, "OnBuildingDeregistered", Tower("MGTower"));
                Send(task, um, "OnBuildingRegistered", Tower("MGTower")); expect(task, true);
                Send(task, um, "OnBuildingRegistered", Tower("MGTower")); expect(task, false);
                task = load("SpecialTaskLevel11");
                // HoneyDew then Nectar leave it unmet; another HoneyDew meets it.
                Send(task, level, "OnBeeTransferedResource", bee, FieldResource.ResourceType.HoneyDew);
                Send(task, level, "OnBeeTransferedResource", bee, FieldResource.ResourceType.Nectar); expect(task, false);
                Send(task, level, "OnBeeTransferedResource", bee, FieldResource.ResourceType.HoneyDew); expect(task, true);
                task = load("SpecialTaskLevel12");
                // Wave 2 started without a boost leaves it unmet, wave 2 started while boosted
                // meets it, and the boost ending undoes it.
                Send(task, level, "OnWaveStarted", 2); expect(task, false);
                Send(task, level, "OnBoostStarted");
                Send(task, level, "OnWaveStarted", 2); expect(task, true);
                Send(task, level, "OnBoostEnded"); expect(task, false);
                task = load("SpecialTaskLevel13");
                // A tower built on a desert meets SpecialTaskLevel13; one on a field undoes it.
                Send(task, typeof(BuildTowerButton), "OnTowerBuiltOnHexTile", Tower("MGTower"), desert); expect(task, true);
                Send(task, typeof(BuildTowerButton), "OnTowerBuiltOnHexTile", Tower("MGTower"), field); expect(task, false);
                task = load("SpecialTaskLevel14");
                // 36 pollinations alone leave it unmet; a tower built on a desert then meets it.
                for (int i = 0; i < 36; i++)
                    Send(task, typeof(PollinateNeighbor), "OnPollinate", field);
                expect(task, false);
                Send(task, typeof(BuildTowerButton), "OnTowerBuiltOnHexTile", Tower("MGTower"), desert); expect(task, true);
                task = load("SpecialTaskLevel15");
                // A mounted heavy tower meets it; SlowDownTower_Upgrade1 mounted afterwards undoes
                // it.
                Send(task, typeof(Tower), "OnTowerMounted", Tower("HeavyTower")); expect(task, true);
                Send(task, typeof(Tower), "OnTowerMounted", Tower("SlowDownTower_Upgrade1")); expect(task, false);
                task = load("SpecialTaskLevel16");
                // Five different building types leave it unmet; a SlowDownTower as the sixth meets
                // it.
                foreach (string t in new[] { "MGTower", "HeavyTower", "BombardierBeetle", "MineThrower", "WatchTower" })
                    Send(task, um, "OnBuildingRegistered", Tower(t));
                expect(task, false);
                Send(task, um, "OnBuildingRegistered", Tower("SlowDownTower")); expect(task, true);
                task = load("SpecialTaskLevel17");
                // A pollen transfer meets SpecialTaskLevel17; a nectar transfer afterwards undoes
                // it.
                Send(task, level, "OnBeeTransferedResource", bee, FieldResource.ResourceType.Pollen); expect(task, true);
                Send(task, level, "OnBeeTransferedResource", bee, FieldResource.ResourceType.Nectar); expect(task, false);
                task = load("SpecialTaskLevel18");
                // Nine pollen fields run empty and a nectar one leave it unmet; the tenth pollen
                // one meets it.
                for (int i = 0; i < 9; i++)
                    Send(task, typeof(ResourceLevelVisualization), "OnResourceEmpty", FieldResource.ResourceType.Pollen);
                Send(task, typeof(ResourceLevelVisualization), "OnResourceEmpty", FieldResource.ResourceType.Nectar); expect(task, false);
                Send(task, typeof(ResourceLevelVisualization), "OnResourceEmpty", FieldResource.ResourceType.Pollen); expect(task, true);
                task = load("SpecialTaskLevel19");
                // Wave 4 started meets SpecialTaskLevel19; wave 5 started undoes it.
                Send(task, level, "OnWaveStarted", 4); expect(task, true);
                Send(task, level, "OnWaveStarted", 5); expect(task, false);
                task = load("SpecialTaskLevel20");
                // The headquarters destroyed after wave 4 completed leave it unmet; destroyed
                // after wave 5 completed they meet it.
                Send(task, level, "OnWaveCompleted", 4);
                // The cast makes the params array hold one null argument; a bare null would be
                // taken as the array itself.
                Send(task, typeof(EnemyBuilding), "OnEnemyBuildingDestroyed", (EnemyBuilding)null); expect(task, false);
                Send(task, level, "OnWaveCompleted", 5);
                Send(task, typeof(EnemyBuilding), "OnEnemyBuildingDestroyed", (EnemyBuilding)null); expect(task, true);
            }
        }
    }
}
