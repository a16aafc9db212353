/*
 * Checks the main menu by typing text commands into a Device whose printout lands in a shared
 * StringWriter. StartMenu starts the program over the host's save folder, Type runs commands, and
 * Screen returns the current printout for text asserts. State is read back through MenuManager's
 * active MenuID, PersistenceManager's profile and the Audio/MainMixer parameters. Two tests step
 * outside a plain run, one by resetting the engine and one by losing and regaining focus, to see
 * what the saved profile and the rating reward do afterwards.
 */
using System.IO;
using System.Linq;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;
using I2.Loc;
using Player;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Tests
{
    // The start and the jobs of the main menu, typed into the Player's device.
    public class MenuTests
    {
        /// <summary>
        /// Receives everything PrintScreen writes; Screen clears it before printing, so each read
        /// holds one screen only.
        /// </summary>
        private static readonly StringWriter g_Screen = new StringWriter();
        private static readonly Device g_Device = new Device(g_Screen);

        private static void StartMenu(GameHost in_Host)
        {
            // Starts the program over the host's save folder and runs two frames so the main menu
            // is up before the first command.
            Scenes.Start(in_Host.saveFolder);
            EngineHost.RunFrames(2);
        }

        /// <summary>
        /// Each line is a device command as the tests write them: "click Name", "key Escape" or
        /// "wait seconds".
        /// </summary>
        private static void Type(params string[] in_Lines)
        {
            foreach (string line in in_Lines)
                g_Device.Execute(line);
        }

        private static string Screen()
        {
            g_Screen.GetStringBuilder().Clear();
            g_Device.PrintScreen();
            return g_Screen.ToString();
        }

        private static MenuID ActiveMenu { get { return MenuManager.Instance().GetActiveMenuID(); } }

        /// <summary>
        /// Reads an exposed parameter of the Audio/MainMixer resource; in these tests -80 goes with
        /// a switched-off group and 0 with one switched on.
        /// </summary>
        private static float MixerVolume(string in_Parameter)
        {
            float value;
            Resources.Load<AudioMixer>("Audio/MainMixer").GetFloat(in_Parameter, out value);
            return value;
        }

        [Fact]
        public void StartUpCreatesTheProfilePlaysTheMenuMusicAndOpensTheMainMenu()
        {
            using (GameHost host = new GameHost())
            {
                // A German system language on a first start picks "de" for the new profile, which
                // shows as "Spielen" on the Play button.
                EngineHost.systemLanguage = SystemLanguage.German;
                StartMenu(host);

                Assert.True(PersistenceManager.IsSoundEnabled());
                Assert.True(PersistenceManager.IsMusicEnabled());
                Assert.Equal("de", PersistenceManager.GetCurrentLanguage());
                Assert.Equal(SoundType.Music_Menu, AudioManager.GetActiveAudioSourceControllers(SoundCategory.CategoryType.Music).Single().currentSoundType);
                Assert.Equal(MenuID.MainMenu, ActiveMenu);
                // The printout lists labels as Name: "text" and buttons as <Name> "text".
                Assert.Contains("VersionLabel: \"1.0\"", Screen());
                Assert.Contains("<Play> \"Spielen\"", Screen());

                // The next start loads the saved profile: music off stays off.
                PersistenceManager.SetMusicEnabled(false);
                // The system language is English before the restart, yet "de" stays, which shows
                // the profile is read back rather than made anew.
                EngineHost.systemLanguage = SystemLanguage.English;
                EngineHost.Reset();
                GameHost.UseStorage(new FileStreamStorage());
                StartMenu(host);

                Assert.False(PersistenceManager.IsMusicEnabled());
                Assert.Equal(-80f, MixerVolume("VolumeMusic"));
                Assert.Equal("de", PersistenceManager.GetCurrentLanguage());
            }
        }

        [Fact]
        public void TheFirstPlayLoadsTheStartLevel()
        {
            using (GameHost host = new GameHost())
            {
                StartMenu(host);
                // A first Play stores FirstTimePlayPressed and starts loading IntroLevel; 2 s
                // later the loading progress reads 0.9.
                Type("click Play", "wait 2");

                Assert.True(PersistenceManager.GetBool("FirstTimePlayPressed"));
                Assert.Equal("IntroLevel", LevelManager.levelToLoad.id);
                Assert.Equal(0.9f, LevelManager.loadingProgress);
            }
        }

        [Fact]
        public void LaterPlaysOpenTheLevelSelection()
        {
            using (GameHost host = new GameHost())
            {
                PersistenceManager.Store("FirstTimePlayPressed", true);
                StartMenu(host);
                // Half a second after Play, the level selection is the active menu.
                Type("click Play", "wait 0.5");

                Assert.Equal(MenuID.LevelSelection, ActiveMenu);

                // Back while its buttons are still moving in leads to the main menu.
                Type("click BackToMain", "wait 2");
                Assert.Equal(MenuID.MainMenu, ActiveMenu);
            }
        }

        [Fact]
        public void MainMenuButtonsOpenTheirMenus()
        {
            using (GameHost host = new GameHost())
            {
                StartMenu(host);

                // Each menu is closed and given half a second before the next main-menu button is
                // clicked.
                Type("click Tech");
                Assert.Equal(MenuID.Research, ActiveMenu);
                Type("click CloseResearch", "wait 0.5", "click Shop");
                Assert.Equal(MenuID.Shop, ActiveMenu);
                Type("click CloseShop", "wait 0.5", "click Settings");
                Assert.Equal(MenuID.Settings, ActiveMenu);
                Type("click CloseSettings", "wait 0.5", "click Help");
                Assert.Equal(MenuID.Help, ActiveMenu);
                Type("click CloseHelp", "wait 0.5");
                Assert.Equal(MenuID.MainMenu, ActiveMenu);
            }
        }

        [Fact]
        public void QuitAsksFirstAndYesEndsTheProgram()
        {
            using (GameHost host = new GameHost())
            {
                // OnQuit is a static hook of EngineHost, so the handler is removed in finally and
                // cannot outlive this test even when an assert fails.
                bool quit = false;
                System.Action onQuit = () => quit = true;
                EngineHost.OnQuit += onQuit;
                try
                {
                    StartMenu(host);
                    // Quit first asks for confirmation; No closes the question, the program keeps
                    // running and no Yes button is left on screen.
                    Type("click Quit", "wait 0.5");
                    Assert.Contains("Message: \"Do you really want to quit?\"", Screen());
                    Type("click No", "wait 0.5");
                    Assert.False(quit);
                    Assert.DoesNotContain("<Yes>", Screen());

                    // Escape on the main menu brings the same question back, and Yes ends the
                    // program through OnQuit.
                    Type("key Escape", "wait 0.5", "click Yes");
                    Assert.True(quit);
                }
                finally
                {
                    EngineHost.OnQuit -= onQuit;
                }
            }
        }

        [Fact]
        public void SettingsChangeSoundMusicAndLanguage()
        {
            using (GameHost host = new GameHost())
            {
                StartMenu(host);
                // In the settings menu Sound and Music each flip one switch; both off set their
                // mixer volumes to -80, and a second Music click sets music back to 0.
                Type("click Settings", "click Sound", "click Music");

                Assert.False(PersistenceManager.IsSoundEnabled());
                Assert.False(PersistenceManager.IsMusicEnabled());
                Assert.Equal(-80f, MixerVolume("VolumeSounds"));
                Assert.Equal(-80f, MixerVolume("VolumeMusic"));
                Type("click Music");
                Assert.True(PersistenceManager.IsMusicEnabled());
                Assert.Equal(0f, MixerVolume("VolumeMusic"));

                // Choosing Spanish changes the localization and the saved language at once; the
                // English button keeps its own name in any language.
                Type("click Spanish");
                Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
                Assert.Equal("es", PersistenceManager.GetCurrentLanguage());
                Assert.Contains("<Play> \"Jugar\"", Screen());
                Assert.Contains("<English> \"English\"", Screen());

                // About opens the credits, and two closes lead back to the main menu.
                Type("click About");
                Assert.Equal(MenuID.Credits, ActiveMenu);
                Type("click CloseCredits", "wait 0.5", "click CloseSettings", "wait 0.5");
                Assert.Equal(MenuID.MainMenu, ActiveMenu);
            }
        }

        [Fact]
        public void CreditsPrivacyPolicyAndHelpOpenAndClose()
        {
            using (GameHost host = new GameHost())
            {
                StartMenu(host);
                // Privacy opens from the credits, and closing it returns to the credits, not the
                // settings.
                Type("click Settings", "click About", "click Privacy");
                Assert.Equal(MenuID.PrivacyPolicy, ActiveMenu);
                Type("click ClosePrivacy", "wait 0.5");
                Assert.Equal(MenuID.Credits, ActiveMenu);
                Type("click CloseCredits", "wait 0.5", "click CloseSettings", "wait 0.5", "click Help");
                Assert.Contains("ControlsTitle: \"Controls\"", Screen());

                // The Enemies tab replaces the controls page rather than adding to it.
                Type("click EnemiesTab");
                Assert.Contains("AttackTitle: \"Attack\"", Screen());
                Assert.DoesNotContain("ControlsTitle", Screen());
                Type("click CloseHelp", "wait 0.5");
                Assert.Equal(MenuID.MainMenu, ActiveMenu);
            }
        }

        [Fact]
        public void TowerAndEnemyGuidesOpenFromResearchAndHelpAndLockedTowersOpenNothing()
        {
            using (GameHost host = new GameHost())
            {
                // With IntroLevel saved as completed, the research preview opens the fire stinger
                // tower's guide with its parent tower and a price of 75.
                PersistenceManager.SetLevelCompleted("IntroLevel", new LevelCompletionData { stars = 3 });
                StartMenu(host);
                Type("click Tech", "wait 0.5", "click Preview", "wait 0.5");
                Assert.Equal(MenuID.TowerHelp, ActiveMenu);
                Assert.Contains("Name: \"Fire stinger tower\"\nParentTower: \"Stinger tower\"\nPriceCaption: \"Price\"\nPrice: \"75\"", Screen());

                Type("click CloseTowerHelp", "wait 0.5", "click CloseResearch", "wait 0.5", "click Help", "click TowersTab", "wait 1", "click HeavyTower");
                Assert.Equal(MenuID.Help, ActiveMenu);
                // HeavyTower is still locked: its button prints as disabled and clicking it leaves
                // the Help menu open.
                Assert.Contains("<HeavyTower> (disabled)", Screen());

                Type("click MGTower", "wait 0.5");
                Assert.Contains("Description: \"Fires stingers fast at a single enemy.\"\nNameLabel: \"Range:\"", Screen());
                // The stinger tower's guide links to the enemies it beats best; the clone under
                // BestTargets opens the hornet thief's guide.
                Type("click BestTargets/EnemyHelpButton(Clone)", "wait 0.5");
                Assert.Equal(MenuID.EnemyHelp, ActiveMenu);
                Assert.Contains("Name: \"Hornet thief\"\nDescription: \"A quick thief that flies straight for your honey.\"\nNameLabel: \"Health:\"", Screen());

                // The Enemies tab of Help opens enemy guides directly, here the hornet fighter's.
                Type("click CloseEnemyHelp", "wait 0.5", "click CloseTowerHelp", "wait 0.5", "click EnemiesTab", "wait 1", "click HornetFighter", "wait 0.5");
                Assert.Contains("Name: \"Hornet fighter\"", Screen());
                Type("click CloseEnemyHelp", "wait 0.5");
                Assert.Equal(MenuID.Help, ActiveMenu);
            }
        }

        [Fact]
        public void RatingIsRecordedAndRewardedOnReturningToTheGame()
        {
            using (GameHost host = new GameHost())
            {
                StartMenu(host);
                // Rate then Confirm marks the rating done at once; the reward is checked after a
                // focus loss and return, as when the player comes back from rating.
                Type("click Rate", "click Confirm");
                Assert.True(PersistenceManager.IsRatingCompleted());

                // The player leaves to rate the game and comes back.
                EngineHost.SetFocus(false);
                EngineHost.RunFrame();
                EngineHost.SetFocus(true);
                Type("wait 3.5");

                // 3.5 s after focus returns, 1000 honey dew have been added, the reward is marked
                // done and a thank-you shows.
                Assert.Equal(1000, PersistenceManager.GetHoneyDewAmount());
                Assert.True(PersistenceManager.IsRatingRewardCompleted());
                Assert.Contains("ThankYou: \"Thank you!\"", Screen());
            }
        }
    }
}
