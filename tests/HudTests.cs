/*
 * Each test starts a fresh GameHost, opens Level02 through LevelActionTests.StartLevel and drives
 * the HUD with one shared Device. It then reads the outcome back from UI texts, the MenuManager's
 * active menu, the music controllers and persisted settings. Between an input and its check the
 * tests run game time with EngineHost.RunSeconds or RunUntil, because menus and units react over
 * several frames.
 */
using System.IO;
using System.Linq;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using I2.Loc;
using Player;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

using static Tests.GameHost;

namespace Tests
{
    // The level's screens: wave preview (and its enemies' guides), worker overview, pause menu and music, on the free second level.
    public class HudTests
    {
        /// <summary>
        /// The device writes its log to TextWriter.Null, so nothing is printed; one device serves
        /// every test.
        /// </summary>
        private static readonly Device g_Device = new Device(TextWriter.Null);

        private static string TextOf(string in_Name) { return Device.FindUI(in_Name).GetComponent<Text>().text; }

        private static bool IsOpen(MenuID in_Menu) { return MenuManager.Instance().GetActiveMenuID() == in_Menu; }

        /// <summary>
        /// Single() throws unless the music category has exactly one active controller.
        /// </summary>
        private static SoundType Music { get { return AudioManager.GetActiveAudioSourceControllers(SoundCategory.CategoryType.Music).Single().currentSoundType; } }

        [Fact]
        public void ATapOnTheWaveIndicatorShowsTheNextWaveAndASecondHidesIt()
        {
            using (new GameHost())
            {
                LevelActionTests.StartLevel(in_Settle: 1f);
                // Clicking the wave indicator opens the preview. Level02's next wave shows one
                // entry, two hornet thieves, and the countdown label matches one digit and an s,
                // so fewer than ten seconds remain after the 1 s settle.
                g_Device.Click("Timer");
                WavePreviewItemController item = Object.FindObjectsOfType<WavePreviewItemController>().Single();
                Assert.Equal(UnitManager.UnitType.Enemy_HornetThief, item.unitType);
                Assert.Equal("2", item.transform.Find("Amount").GetComponent<Text>().text);
                Assert.Matches("^[0-9]s$", TextOf("WaveCountdownItem(Clone)/Label"));
                // The click is taken by the HUD alone, so no hex menu opens beneath it.
                Assert.False(GUIManager.Instance().IsHexMenuOpen());

                // Half a second lets the menu switch finish before the enemy guide is checked.
                g_Device.Click("WavePreviewItem(Clone)");
                EngineHost.RunSeconds(0.5f);
                Assert.True(IsOpen(MenuID.EnemyHelp));
                g_Device.Click("CloseEnemyHelp");
                EngineHost.RunSeconds(0.5f);
                g_Device.Click("Timer");
                EngineHost.RunSeconds(1f);
                Assert.False(IsShown("WavePreviewItem(Clone)"));
            }
        }

        [Fact]
        public void TheWorkerOverviewOpensRecallsABeeAndSendsAnIdleBeeToADraggedOnTile()
        {
            using (new GameHost())
            {
                Level level = LevelActionTests.StartLevel();
                Image arrowOpen = Device.FindUI("ArrowOpen").GetComponent<Image>();
                // The tab toggles the overview, and its open arrow follows each click.
                g_Device.Click("WorkerTab");
                Assert.True(arrowOpen.enabled);
                g_Device.Click("WorkerTab");
                Assert.False(arrowOpen.enabled);
                EngineHost.RunSeconds(1f);

                HexGrid grid = level.GetHexGrid();
                // A harvest order on the meadow at (1,0) puts one bee in the nectar row, and
                // clicking that row recalls it, so both the meadow count and the label fall back
                // to 0.
                g_Device.Tap(grid.GetHexTile(new AxialCoords(1, 0)).name);
                EngineHost.RunSeconds(0.5f);
                g_Device.Click("HarvestButton(Clone)");
                EngineHost.RunSeconds(1f);
                Assert.Equal("1", TextOf("NectarBees"));
                g_Device.Click("NectarBees");
                EngineHost.RunSeconds(1f);
                Assert.Equal(0, level.GetHarvestCount(HexTile.TileType.Meadow));
                Assert.Equal("0", TextOf("NectarBees"));

                // Dragging from the tab onto the water tile at (3,0) sends an idle bee there.
                g_Device.Drag("WorkerTab", grid.GetHexTile(new AxialCoords(3, 0)).name);
                EngineHost.RunSeconds(1f);
                Assert.Equal(1, level.GetHarvestCount(HexTile.TileType.Water));
                Assert.Equal("1", TextOf("WaterBees"));
            }
        }

        [Fact]
        public void ThePauseMenuShowsTheSpecialTaskAndComesBackFromShopResearchSettingsAndHelp()
        {
            using (new GameHost())
            {
                LevelActionTests.StartLevel();
                g_Device.Click("Pause");
                EngineHost.RunSeconds(0.5f);
                // The special task is shown translated, and the help hint stays up until the help
                // has been opened once.
                Assert.Equal(LocalizationManager.GetTermTranslation(Level.Instance().CurrentLevelFile.ratingCriteria.specialTaskDescription), TextOf("SpecialTask"));
                Assert.True(IsShown("HelpHint"));

                // Each menu must return to pause through its close button with time still stopped.
                // The enum name is compared with the button name, so the two must match.
                foreach (string menu in new[] { "Shop", "Research", "Settings" })
                {
                    g_Device.Click(menu);
                    Assert.Equal(menu, MenuManager.Instance().GetActiveMenuID().ToString());
                    g_Device.Click("Close" + menu);
                    EngineHost.RunSeconds(0.5f);
                    Assert.True(IsOpen(MenuID.Pause));
                    Assert.Equal(0f, Time.timeScale);
                }
                // Opening the help stores HelpHintShown, which keeps the hint hidden when pause is
                // opened again below.
                g_Device.Click("Help");
                Assert.True(IsOpen(MenuID.Help));
                EngineHost.RunSeconds(0.5f);
                Assert.False(IsShown("HelpHint"));
                Assert.True(PersistenceManager.GetBool("HelpHintShown"));
                g_Device.Click("CloseHelp");
                EngineHost.RunSeconds(0.5f);
                Assert.True(IsOpen(MenuID.Pause));

                // Resume closes the menu over some frames and sets the time scale back to 1.
                g_Device.Click("Resume");
                RunUntil(() => !IsOpen(MenuID.Pause), 2f);
                Assert.Equal(1f, Time.timeScale);
                g_Device.Click("Pause");
                EngineHost.RunSeconds(0.5f);
                Assert.False(IsShown("HelpHint"));
            }
        }

        [Fact]
        public void TheMusicTurnsToAttackForAWaveAndBackAfterItAndTheMusicSettingMutesIt()
        {
            using (new GameHost())
            {
                Level level = LevelActionTests.StartLevel();
                // Before any wave the menu track plays, and starting a wave switches to the first
                // attack track at once.
                Assert.Equal(SoundType.Music_Menu, Music);
                g_Device.Click("StartWave");
                Assert.Equal(SoundType.Music_Attack_1, Music);
                // Once the first wave is over and the level waits for the next, the voiced menu
                // track plays, then the plain one within 2 s.
                RunUntil(() => level.waveLogic.currentWaveIndex == 1 && level.waveLogic.state == WaveLogic.State.WaitingForWave, 20f);
                Assert.Equal(SoundType.Music_Menu_Voice, Music);
                RunUntil(() => Music == SoundType.Music_Menu, 2f);

                g_Device.Click("Pause");
                g_Device.Click("Settings");
                // Turning music off is saved and drops the mixer's VolumeMusic to -80 dB, the
                // bottom of a Unity mixer's range.
                g_Device.Click("Music");
                Assert.False(PersistenceManager.IsMusicEnabled());
                float volume;
                Resources.Load<AudioMixer>("Audio/MainMixer").GetFloat("VolumeMusic", out volume);
                Assert.Equal(-80f, volume);
            }
        }
    }
}
