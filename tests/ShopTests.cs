/*
 * Drives the game's shop, store, research and premium items end to end by typing commands into one
 * shared Device and reading back its printed screen, the log and the saved profile. StartMenu
 * prepares the menu scene with the shop and research features unlocked and a set honey dew amount,
 * and StartLevel builds on it to reach a running Level02. Each test opens its own GameHost and
 * disposes it at the end. The Device and its screen writer are static, so every test shares them.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

using static Tests.GameHost;

namespace Tests
{
    // The shop, the store, research and the premium items, typed into the Player's device.
    public class ShopTests
    {
        /// <summary>
        /// Collects what the Device prints; Screen clears it before each print, so it only ever
        /// holds the latest screen.
        /// </summary>
        private static readonly StringWriter g_Screen = new StringWriter();
        private static readonly Device g_Device = new Device(g_Screen);

        // The menu scene with a profile that has the shop and research unlocked and some honey dew.
        private static void StartMenu(GameHost in_Host, int in_HoneyDew)
        {
            // A new process starts without the research handlers of the managers of earlier tests.
            foreach (string e in new[] { "OnResearchCountdownFinished", "OnResearchCountdownSkipped" })
                typeof(PremiumPurchaseManager).GetField(e, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // Unlocking and the honey dew come only after the scene has started and run two
            // frames, so they apply to the profile that Scenes.Start opened.
            Scenes.Start(in_Host.saveFolder);
            EngineHost.RunFrames(2);
            foreach (FeatureType feature in new[] { FeatureType.Shop, FeatureType.Shop_Keys, FeatureType.HoneyDew, FeatureType.Research, FeatureType.Research_Permanent })
                PersistenceManager.UnlockFeature(feature);
            PersistenceManager.SetHoneyDewAmount(in_HoneyDew);
        }

        // Level02 with the premium items: the program starts, the level loads, its intro is skipped
        // and the input block after it has passed.
        private static void StartLevel(GameHost in_Host, int in_HoneyDew, params FeatureType[] in_Features)
        {
            // Extra features are unlocked on top of the menu's, for example DungBallButton or
            // NinjaWaspButton, so the level shows their buttons.
            StartMenu(in_Host, in_HoneyDew);
            foreach (FeatureType feature in in_Features)
                PersistenceManager.UnlockFeature(feature);
            LevelManager.Instance.LoadLevel(Resources.Load<LevelFile>("Levels/Level02"));
            // Waits up to 10 seconds of game time for the intro's skip button before clicking it.
            RunUntil(() => IsShown("SkipDialogButton"), 10f);
            Type("click SkipDialogButton");
            // Level.Instance() is checked for null first, because the level object may not exist
            // yet while it loads.
            RunUntil(() => Level.Instance() != null && Level.Instance().isLevelStarted, 10f);
            // Lets the input block after the intro pass, so later clicks reach the level.
            Type("wait 3");
        }

        /// <summary>
        /// Runs each line as a device command in the given order, such as "click Shop" or "wait
        /// 0.5".
        /// </summary>
        private static void Type(params string[] in_Lines)
        {
            foreach (string line in in_Lines)
                g_Device.Execute(line);
        }

        private static string Screen()
        {
            // Without the clear, the text would hold every earlier print and a Contains check
            // could match an old screen.
            g_Screen.GetStringBuilder().Clear();
            g_Device.PrintScreen();
            return g_Screen.ToString();
        }

        [Fact]
        public void BuyingAPackageTakesItsPriceAndAddsItsItemsOrSaysTheHoneyDewIsShort()
        {
            using (GameHost host = new GameHost())
            {
                StartMenu(host, 100);
                // The half-second wait lets the confirmation dialog open before its message is
                // read.
                Type("click Shop", "click Keys3/Buy", "wait 0.5");
                Assert.Contains("Message: \"Buy this package?\"", Screen());
                Type("click Yes", "wait 1");

                // Keys3 took 30 honey dew: 100 minus 30 leaves 70, and the three keys are added.
                Assert.Equal(70, PersistenceManager.GetHoneyDewAmount());
                Assert.Equal(3, PersistenceManager.GetPremiumItemAmount(PremiumItemType.Key));
                Assert.Contains("Amount: \"70\"", Screen());

                Type("click Keys10/Buy", "wait 0.5", "click Yes", "wait 1");
                // Keys10 is refused with 70 honey dew, so both amounts stay as they were.
                Assert.Equal(70, PersistenceManager.GetHoneyDewAmount());
                Assert.Equal(3, PersistenceManager.GetPremiumItemAmount(PremiumItemType.Key));
                Assert.Contains("Message: \"You don't have enough honey dew.\"", Screen());
            }
        }

        [Fact]
        public void TheStoreShowsItsProductsAndAnUnpaidPurchaseGrantsNothing()
        {
            using (GameHost host = new GameHost())
            {
                // Starting at zero honey dew shows that a declined payment adds nothing.
                StartMenu(host, 0);
                Type("click Shop", "click HoneyDewTab");
                Assert.Contains("Name: \"1,200 honey dew\"", Screen());
                Assert.Contains("Price: \"$1.99\"", Screen());

                Type("click HoneyDewPackageMedium/Buy", "wait 1");
                Assert.Equal(0, PersistenceManager.GetHoneyDewAmount());
                // With the default payment provider the purchase is declined, and only the log
                // records it.
                Assert.Contains("UnityPurchasing: payment for HoneyDewPackageMedium declined", EngineHost.log);
            }
        }

        [Fact]
        public void APaidStorePurchaseCreditsItsHoneyDewOnce()
        {
            using (GameHost host = new GameHost())
            {
                // The provider is static, so it approves every payment here and is set back to
                // declining in finally, whatever the test's outcome.
                UnityPurchasing.PaymentProvider = p => true;
                try
                {
                    StartMenu(host, 10);
                    Type("click Shop", "click HoneyDewTab", "click HoneyDewPackageSmall/Buy", "wait 1");

                    // The small package adds 500: 10 plus 500 makes 510.
                    Assert.Equal(510, PersistenceManager.GetHoneyDewAmount());
                    Assert.Contains("Message: \"Thank you! Your honey dew has been added.\"", Screen());
                }
                finally
                {
                    UnityPurchasing.PaymentProvider = p => false;
                }
            }
        }

        [Fact]
        public void APermanentUpgradeIsResearchedForItsPriceOrRefused()
        {
            using (GameHost host = new GameHost())
            {
                StartMenu(host, 120);
                // On the Tech screen the permanent tab's Unlock asks for a confirmation, which Yes
                // accepts.
                Type("click Tech", "click PermanentTab", "click Unlock", "wait 0.5", "click Yes");

                // The first level of BeeHarvestSpeed costs 100: 120 minus 100 leaves 20.
                Assert.Equal(20, PersistenceManager.GetHoneyDewAmount());
                Assert.NotNull(PremiumPurchaseManager.GetResearchItemCountdown("BeeHarvestSpeed"));
                // The research is running, and its countdown already shows zero hours.
                Assert.Contains("RemainingTime: \"00:00:00 h\"", Screen());
                // After 2.5 seconds the research has finished: the level is saved and the
                // countdown is gone.
                Type("wait 2.5");
                Assert.Equal(1, PersistenceManager.GetUnlockedPermanentUpgradeLevel(PermanentUpgradeType.BeeHarvestSpeed));
                Assert.Null(PremiumPurchaseManager.GetResearchItemCountdown("BeeHarvestSpeed"));
                Assert.Contains("Message: \"Research completed!\"", Screen());
                Type("click Ok", "wait 0.5");

                // The next level costs 250: refused.
                Type("click Unlock", "wait 0.5", "click Yes", "wait 1.5");
                // 20 honey dew is short of 250, so the amount and the level stay.
                Assert.Equal(20, PersistenceManager.GetHoneyDewAmount());
                Assert.Equal(1, PersistenceManager.GetUnlockedPermanentUpgradeLevel(PermanentUpgradeType.BeeHarvestSpeed));
                Assert.Contains("Message: \"You don't have enough honey dew.\"", Screen());
            }
        }

        [Fact]
        public void ATowerUpgradeResearchUnlocksTheTowerType()
        {
            using (GameHost host = new GameHost())
            {
                StartMenu(host, 100);
                // The tower upgrade's confirmation closes with Ok rather than Yes.
                Type("click Tech", "click TowerUpgradeButton_MGTower_Upgrade1/Unlock", "wait 0.5", "click Ok");

                // This research costs 60: 100 minus 60 leaves 40.
                Assert.Equal(40, PersistenceManager.GetHoneyDewAmount());
                Assert.Contains("RemainingTime: \"00:00:00 h\"", Screen());
                Type("wait 1.5");
                // Once the 1.5 seconds have passed, the tower type is unlocked in the profile.
                Assert.True(PersistenceManager.IsTowerUnlocked(UnitManager.UnitType.MGTower_Upgrade1));
            }
        }

        [Fact]
        public void SkippingAResearchPaysTheSkipPriceAndFinishesAtOnce()
        {
            using (GameHost host = new GameHost())
            {
                // The start price plus the skip price together use up all 101 honey dew, leaving
                // exactly 0.
                StartMenu(host, 101);
                PermanentUpgradeItem item = GameParams.premiumItemDB.GetPermanentUpgradeItem(PermanentUpgradeType.WaterBoostDuration);

                // Calls the manager directly rather than through the UI, so the result of each
                // step can be checked.
                Assert.True(PremiumPurchaseManager.StartResearch(item));
                Assert.True(PremiumPurchaseManager.SkipResearch(item));
                Assert.Equal(0, PersistenceManager.GetHoneyDewAmount());
                Assert.Equal(1, PersistenceManager.GetUnlockedPermanentUpgradeLevel(PermanentUpgradeType.WaterBoostDuration));
                // A second skip returns false, because the research has already finished.
                Assert.False(PremiumPurchaseManager.SkipResearch(item));
            }
        }

        [Fact]
        public void TheNewResearchHintLeadsToItsResearchTab()
        {
            using (GameHost host = new GameHost())
            {
                // Unlocking the permanent upgrades is a new technology; the main menu looks for one when it opens.
                StartMenu(host, 0);
                // Resets the engine and restarts the program on the same save folder, so the main
                // menu opens afresh over the saved profile with the permanent upgrades just
                // unlocked.
                EngineHost.Reset();
                GameHost.UseStorage(new FileStreamStorage());
                Scenes.Start(host.saveFolder);
                // The menu needs a few seconds before its speech box appears.
                Type("wait 9");
                Assert.Contains("<SpeechBox> \"Permanent upgrades are open!", Screen());

                Type("click GoToResearch", "wait 1");
                Assert.Equal(MenuID.Research, MenuManager.Instance().GetActiveMenuID());
                Assert.Contains("Name: \"Harvest speed\"", Screen());
                // Going to the research tab clears the new-technology flag.
                Assert.False(PersistenceManager.IsNewTechnologyAvailable());
            }
        }

        [Fact]
        public void TheDungBeetleBallIsAimedAndRolledUsingABallAndThenTheShopOpens()
        {
            using (GameHost host = new GameHost())
            {
                StartLevel(host, 0, FeatureType.DungBallButton);
                // Exactly one ball, so a single use leaves none and the next press goes to the
                // shop.
                PersistenceManager.SetPremiumItemAmount(PremiumItemType.DungBeetleBall, 1);
                // The newly unlocked button wears the "new" badge until it is first pressed.
                Assert.True(IsShown("NewContentBadge(Clone)"));
                // Aiming is a drag from one hex tile to the next, which rolls the ball.
                Type("click DungBeetleBall", "drag HexTileRoot/12 HexTileRoot/13");
                Assert.False(IsShown("NewContentBadge(Clone)"));

                Assert.Contains("Analytics: DungBallUsed LevelID=Level_2", EngineHost.log);
                Assert.Equal(0, PersistenceManager.GetPremiumItemAmount(PremiumItemType.DungBeetleBall));
                // The enabled cooldown image shows the button is cooling down after use.
                Assert.True(Device.FindUI("DungBeetleBall/Cooldown").GetComponent<Image>().enabled);

                // With no balls left, the press opens the shop at the ball's description instead.
                Type("click DungBeetleBall", "wait 0.5");
                Assert.Equal(MenuID.Shop, MenuManager.Instance().GetActiveMenuID());
                Assert.Contains("Title: \"A dung beetle ball rolls over every enemy in its way.\"", Screen());
            }
        }

        [Fact]
        public void TheBlackNinjaWaspAttacksTheEnemiesUsingAWaspAndThenTheShopOpens()
        {
            using (GameHost host = new GameHost())
            {
                StartLevel(host, 0, FeatureType.NinjaWaspButton);
                PersistenceManager.SetPremiumItemAmount(PremiumItemType.BlackNinjaWasp, 1);
                Type("click StartWave");
                // An enemy is needed as the wasp's target, so the test waits for the wave to spawn
                // one.
                RunUntil(() => Object.FindObjectOfType<EnemyMobileUnit>() != null, 10f);
                EnemyMobileUnit enemy = Object.FindObjectOfType<EnemyMobileUnit>();
                // Its health is noted now so the strike can be measured.
                float health = enemy.unitData.healthPoints;
                Type("click BlackNinjaWasp", "wait 2.5");

                // The wasp has flown to the enemy (its trail is on) and struck it.
                Assert.True(Object.FindObjectOfType<BlackNinjaWasp>().GetComponentInChildren<ParticleSystem>(true).gameObject.activeSelf);
                // Any of three results counts as the strike: the enemy was destroyed, disabled or
                // lost health.
                Assert.True(enemy == null || !enemy.enabled || enemy.unitData.healthPoints < health);
                Assert.Equal(0, PersistenceManager.GetPremiumItemAmount(PremiumItemType.BlackNinjaWasp));
                Assert.True(Device.FindUI("BlackNinjaWasp/Cooldown").GetComponent<Image>().enabled);

                Type("click BlackNinjaWasp", "wait 0.5");
                Assert.Equal(MenuID.Shop, MenuManager.Instance().GetActiveMenuID());
                Assert.Contains("Title: \"The black ninja wasp attacks the enemies on the field.\"", Screen());
            }
        }

        [Fact]
        public void AKeyFreesACagedBeeAndWithoutOneTheShopOpensAtTheKeys()
        {
            using (GameHost host = new GameHost())
            {
                StartLevel(host, 0);
                PersistenceManager.SetPremiumItemAmount(PremiumItemType.Key, 1);
                // Takes the first idle worker bee, so the level must have at least one.
                WorkerBee bee = (WorkerBee)UnitManager.Instance().GetIdleWorkerBees()[0];
                bee.PutInCage(bee.transform);
                // The half-second waits let the cage appear and then its dialog open.
                Type("wait 0.5", "tap Cage(Clone)", "wait 0.5");
                // The dialog shows the one key as a lockpick.
                Assert.Contains("Lockpicks: \"Lockpicks left: 1\"", Screen());

                Type("click Yes", "wait 1");
                Assert.False(bee.isCaged);
                Assert.Equal(0, PersistenceManager.GetPremiumItemAmount(PremiumItemType.Key));

                // Caging the bee again with no keys left makes Yes lead to the shop, and the bee
                // stays caged.
                bee.PutInCage(bee.transform);
                Type("wait 0.5", "tap Cage(Clone)", "wait 0.5", "click Yes", "wait 1");
                Assert.True(bee.isCaged);
                Assert.Equal(MenuID.Shop, MenuManager.Instance().GetActiveMenuID());
                Assert.Contains("Title: \"Lockpicks open the cages of captured bees.\"", Screen());
            }
        }

        [Fact]
        public void AfterADefeatHoneyDewBuysAContinue()
        {
            using (GameHost host = new GameHost())
            {
                StartLevel(host, 99);
                // Waits up to 60 seconds for the level to be lost and the continue offer to
                // appear.
                RunUntil(() => IsShown("PayHoneyDew"), 60f);
                Type("click PayHoneyDew", "wait 1");
                // A continue costs 100, so 99 is refused and the level stays stopped.
                Assert.Equal(99, PersistenceManager.GetHoneyDewAmount());
                Assert.False(Level.Instance().running);

                PersistenceManager.SetHoneyDewAmount(150);
                Type("click PayHoneyDew", "wait 1");
                // With 150 the continue is paid, leaving 50, and the level runs again with 3
                // health points and no menu open.
                Assert.Equal(50, PersistenceManager.GetHoneyDewAmount());
                Assert.Equal(3, Level.Instance().currentHealthPoints);
                Assert.True(Level.Instance().running);
                Assert.Equal(MenuID.NONE, MenuManager.Instance().GetActiveMenuID());
            }
        }
    }
}
