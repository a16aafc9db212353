using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using Player;
using UnityEngine;
using Xunit;
using UnitType = DorneBex.BaF.Units.UnitManager.UnitType;

namespace Tests
{
    // The towers, enemies, infection and hazards, met on the third level.
    public class UnitTests
    {
        private static readonly Device g_Device = new Device(TextWriter.Null);

        // As the player does: the menu, the third level loaded, its intro dialog skipped.
        private static void StartLevel03()
        {
            Scenes.Register();
            EngineHost.LoadScene("menu");
            EngineHost.RunFrames(2);
            LevelFile file = Resources.Load<LevelFile>("Levels/Level03");
            LevelManager.Instance.LoadLevel(file);
            RunUntil(() => EngineHost.ActiveObjects().Any(g => g.name == "SpeechBox"), 10f);
            g_Device.Click("SkipDialogButton");
            RunUntil(() => Level.Instance() != null && Level.Instance().CurrentLevelFile == file && Level.Instance().isLevelStarted, 10f);
        }

        // Runs frames until the condition holds; the dialogs of the tutorial events (which hold the waves) are skipped as they show.
        internal static void RunUntil(Func<bool> in_Condition, float in_MaxSeconds, Action in_EachFrame = null)
        {
            for (int frame = 0; !in_Condition(); ++frame)
            {
                Assert.True(frame < in_MaxSeconds * 30f, "condition not met within " + in_MaxSeconds + " s");
                EngineHost.RunFrame();
                if (EngineHost.ActiveObjects().Any(g => g.name == "SpeechBox"))
                    g_Device.Click("SkipDialogButton");
                if (in_EachFrame != null)
                    in_EachFrame();
            }
        }

        // The level file's tiles are given as (column, row) of its grid.
        private static AxialCoords At(int in_X, int in_Y) { return AxialCoords.FromOffsetCoords(new OffsetCoords(in_X, in_Y)); }

        private static T Place<T>(UnitType in_Type, int in_X, int in_Y) where T : Unit
        {
            Unit unit = UnitManager.Instance().CreateEnemyUnit(in_Type);
            unit.coords = At(in_X, in_Y);
            return (T)unit;
        }

        private static IEnumerable<T> Units<T>(UnitType in_Type) where T : Unit
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Where(u => u.unitType == in_Type);
        }

        private static Tower TowerOf(UnitType in_Type) { return Units<Tower>(in_Type).Single(); }

        [Fact]
        public void EveryTowerShootsAndHurtsWhatItTargets()
        {
            using (new GameHost())
            {
                StartLevel03();
                Level.Instance().SetSpawnUpdatingEnabled(false);
                // The fighter bee's type finds its own prefab, not the zombee hood's.
                Assert.Equal("FighterBee", UnitManager.Instance().GetUnitPrefab(UnitType.FighterBee).name);
                // A crab spider on each corridor tile the towers guard, a bee wolf beside the first watch tower and one out of every tower's reach.
                List<EnemyMobileUnit> spiders = new[] { 1, 4, 5, 6, 7, 8, 12 }.Select(x => Place<EnemyMobileUnit>(UnitType.Enemy_CrabSpider, x, 5)).ToList();
                EnemyMobileUnit revealed = Place<EnemyMobileUnit>(UnitType.Enemy_BeeWolf, 2, 3);
                EnemyMobileUnit hidden = Place<EnemyMobileUnit>(UnitType.Enemy_BeeWolf, 12, 3);

                HashSet<UnitManager.WeaponType> weapons = new HashSet<UnitManager.WeaponType>();
                HashSet<DebuffEffect.EffectType> effects = new HashSet<DebuffEffect.EffectType>();
                bool marked = false;
                Action watch = () =>
                {
                    foreach (Weapon w in UnityEngine.Object.FindObjectsOfType<Weapon>())
                        weapons.Add(w.weaponType);
                    foreach (EnemyUnitData e in UnityEngine.Object.FindObjectsOfType<EnemyUnitData>())
                    {
                        effects.UnionWith(e.activeDebuffEffects.Select(d => d.effectType));
                        marked |= e.damageFactor > 1f;
                    }
                };
                int frames = 0;
                RunUntil(() => ++frames > 8 * 30, 9f, watch);

                foreach (UnitManager.WeaponType w in new[] { UnitManager.WeaponType.HeavyArrow, UnitManager.WeaponType.HeavySpear, UnitManager.WeaponType.HeavyBallistic,
                    UnitManager.WeaponType.GasStandard, UnitManager.WeaponType.GasPoison, UnitManager.WeaponType.GasFire, UnitManager.WeaponType.MineStandard,
                    UnitManager.WeaponType.MineMultiUse, UnitManager.WeaponType.MineFire, UnitManager.WeaponType.Decloak, UnitManager.WeaponType.SensibilityIncrease,
                    UnitManager.WeaponType.RadiusIncrease, UnitManager.WeaponType.SlowDown, UnitManager.WeaponType.SlowDownHealReduction, UnitManager.WeaponType.Stun })
                    Assert.True(weapons.Contains(w), "fired " + w);
                foreach (DebuffEffect.EffectType e in new[] { DebuffEffect.EffectType.OnOffHealthReduction, DebuffEffect.EffectType.OverTimeHealthReduction,
                    DebuffEffect.EffectType.OverTimeArmorReduction, DebuffEffect.EffectType.OnOffSlowDown, DebuffEffect.EffectType.OnOffHealRateReduction,
                    DebuffEffect.EffectType.OverTimeStun, DebuffEffect.EffectType.OnOffDecloak, DebuffEffect.EffectType.OnOffSensibilityIncrease })
                    Assert.True(effects.Contains(e), "effect " + e);
                Assert.True(marked);
                // Each mine thrower shows how many mines it has ready.
                MineThrowState[] throwers = UnityEngine.Object.FindObjectsOfType<MineThrowState>();
                Assert.NotEmpty(throwers);
                Assert.All(throwers, m => Assert.Equal(m.readyMines.ToString(), m.transform.parent.Find("MineCounter").GetComponent<UnityEngine.UI.Text>().text));
                // Every spider is hurt; the last one is in no tower's reach, only in the fighter bee's (its punch lives for a single step).
                Assert.All(spiders, s => Assert.True(!s.gameObject.activeSelf || s.unitData.healthPoints < s.unitData.maxHealthPoints, "unhurt at " + s.transform.position));

                // The watch tower reveals the wolf that digs in beside it; the other stays hidden from every tower.
                Assert.Equal(LayerMask.NameToLayer("EnemyUnit"), revealed.gameObject.layer);
                Assert.Equal(LayerMask.NameToLayer("EnemyUnitCloaked"), hidden.gameObject.layer);
                Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Tower>(), t => t.GetUnitsInRange().Contains(hidden));
                // The second watch tower upgrade widens the reach of the towers around it.
                Tower watched = TowerOf(UnitType.WatchTower_Upgrade1);
                Assert.Equal(((FriendlyUnitData)watched.unitData).rangeOfInfluence * 1.25f, watched.proximityRadius, 3);

                // Without nectar the towers starve one after another and work at half efficiency until nectar comes back.
                ResourceContainer resources = Level.Instance().GetResources();
                resources.SetAvailableResources(FieldResource.ResourceType.Nectar, 0f);
                EngineHost.RunSeconds(1.5f);
                Assert.True(NectarShortage.Instance().lowNectar && NectarShortage.Instance().noNectar);
                Tower[] starving = UnityEngine.Object.FindObjectsOfType<Tower>().Where(t => !t.hasEnoughNectar).ToArray();
                Assert.NotEmpty(starving);
                Assert.All(starving, t => Assert.Equal(0.5f, ((FriendlyUnitData)t.unitData).currentEfficiency));
                resources.SetAvailableResources(FieldResource.ResourceType.Nectar, 50f);
                EngineHost.RunSeconds(0.5f);
                Assert.False(NectarShortage.Instance().lowNectar);
                Assert.Contains(starving, t => t.hasEnoughNectar && ((FriendlyUnitData)t.unitData).currentEfficiency == 1f);
            }
        }

        [Fact]
        public void EveryEnemyWalksAttacksAndDies()
        {
            using (new GameHost())
            {
                StartLevel03();
                Dictionary<MobileUnit, Vector3> firstSeen = new Dictionary<MobileUnit, Vector3>();
                HashSet<string> seen = new HashSet<string>();
                List<UnitType> spawned = new List<UnitType>();
                List<UnitType> destroyedBuildings = new List<UnitType>();
                List<WorkerBee> caged = new List<WorkerBee>();
                bool released = false;
                UnitManager.DelegateUnitRegistered registered = u => { if (!u.unitData.isFriendly) { firstSeen[u] = Vector3.zero; spawned.Add(u.unitType); } };
                EnemyBuilding.DelegateEnemyBuildingDestroyed destroyed = b => destroyedBuildings.Add(b.unitType);
                WorkerBee.DelegateBeeInCage inCage = b => caged.Add(b);
                UnitManager.OnUnitRegistered += registered;
                EnemyBuilding.OnEnemyBuildingDestroyed += destroyed;
                WorkerBee.OnBeeInCage += inCage;
                try
                {
                    Action track = () =>
                    {
                        foreach (MobileUnit u in firstSeen.Keys.ToArray())
                        {
                            if (!u.gameObject.activeSelf)
                                continue;
                            if (firstSeen[u] == Vector3.zero)
                                firstSeen[u] = u.transform.position;
                            if (Vector3.Distance(firstSeen[u], u.transform.position) > 1f)
                                seen.Add(u.unitType + " moved");
                            seen.Add(u.unitType + " " + LayerMask.LayerToName(u.gameObject.layer));
                            if (((EnemyUnitData)u.unitData).armor > 0f)
                                seen.Add(u.unitType + " armored");
                            if (u.transform.Find("Renderer").localPosition.y > 0.1f)
                                seen.Add(u.unitType + " jumps");
                            if (u.AIController.GetCurrentState() is MothState)
                                seen.Add(u.unitType + " finds its way");
                            if (u.coords == At(11, 8))
                                seen.Add("around the big mountain");
                        }
                    };
                    // A bee sent onto the hornets' way from their HQ to the hive is caged by the first enemy that walks by.
                    UnitManager.Instance().GetIdleMobileUnit().AIController.ExecuteTaskCommand(new GoToTileTaskCommand(Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(10, 7))));
                    RunUntil(() => caged.Count > 0 && Level.Instance().waveLogic.state == WaveLogic.State.WaitingForWave && Level.Instance().waveLogic.currentWaveIndex == 1, 60f, track);

                    // Once the hornets of the first wave are gone, a new bee from the hive sent to the caged one opens its cage,
                    // and a heavy tower built and manned beside the hornet HQ destroys it.
                    WorkerBee prisoner = caged[0];
                    WorkerBee rescuer = (WorkerBee)UnitManager.Instance().CreateFriendlyUnit(UnitType.WorkerBee);
                    rescuer.coords = BeeHive.Instance().coords;
                    rescuer.AIController.ExecuteTaskCommand(new ReleaseBeeTaskCommand(prisoner));
                    Tower tower = (Tower)Level.Instance().ProduceBuilding(UnitType.HeavyTower);
                    tower.coords = At(14, 10);
                    tower.MountWorkerBee(Level.Instance().ProduceMobileUnit(UnitType.WorkerBee));
                    Level.Instance().waveLogic.StartNextWave();
                    RunUntil(() => !Level.Instance().running, 90f, () =>
                    {
                        track();
                        released |= !prisoner.isCaged;
                    });
                }
                finally
                {
                    UnitManager.OnUnitRegistered -= registered;
                    EnemyBuilding.OnEnemyBuildingDestroyed -= destroyed;
                    WorkerBee.OnBeeInCage -= inCage;
                }
                foreach (UnitType type in new[] { UnitType.Enemy_HornetThief, UnitType.Enemy_BeeWolf, UnitType.Enemy_InfestedBee, UnitType.Enemy_Flea, UnitType.Enemy_HornetFighter,
                    UnitType.Enemy_CrabSpider, UnitType.Enemy_RhinoBeetle, UnitType.Enemy_Moth, UnitType.Enemy_HornetQueen, UnitType.Enemy_HornetSoldier })
                {
                    Assert.True(seen.Contains(type + " moved"), type + " moved");
                }
                Assert.All(firstSeen.Keys, u => Assert.False(u.gameObject.activeSelf, u.name + " still there"));
                Assert.Contains("Enemy_BeeWolf EnemyUnitCloaked", seen);
                Assert.Contains("Enemy_BeeWolf EnemyUnit", seen);
                Assert.Contains("Enemy_Flea jumps", seen);
                Assert.Contains("Enemy_RhinoBeetle armored", seen);
                Assert.Contains("Enemy_Moth finds its way", seen);
                // The big mountain on the hornet HQ's road makes its enemies walk around it.
                Assert.Contains("around the big mountain", seen);
                // One soldier comes from the hornet HQ, the other from the queen when she dies.
                Assert.Equal(2, spawned.Count(t => t == UnitType.Enemy_HornetSoldier));
                Assert.Contains(UnitType.Enemy_ZombeeHood, destroyedBuildings);
                Assert.True(Level.Instance().currentHealthPoints < 5);
                Assert.True(released);
                Assert.Contains(UnitType.Enemy_Hornet_HQ, destroyedBuildings);
            }
        }

        [Fact]
        public void TheHazardsAndFieldFeaturesChangeTheTilesAndUnitsTheyName()
        {
            using (new GameHost())
            {
                StartLevel03();
                Level level = Level.Instance();
                level.SetSpawnUpdatingEnabled(false);
                HexGrid grid = level.GetHexGrid();
                ResourceContainer resources = level.GetResources();
                WorkerBee[] bees = UnityEngine.Object.FindObjectsOfType<WorkerBee>().Where(b => b.unitType == UnitType.WorkerBee).ToArray();

                // One bee harvests a meadow empty, one the honey dew forest under its fog.
                HexTile meadow = grid.GetHexTile(At(5, 1)), forest = grid.GetHexTile(At(10, 1));
                AxialCoords[] besideMeadow = AxialCoords.GetAllNeighborCoords(meadow.coords).Where(c => grid.GetHexTile(c).hexTileType == HexTile.TileType.Desert).ToArray();
                Assert.True(forest.GetComponent<HoneyDewFog>().fogged);
                Assert.True(forest.resources.GetAvailableResources(FieldResource.ResourceType.HoneyDew) > 0f);
                bees[0].AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(meadow));
                bees[1].AIController.ExecuteTaskCommand(new HarvestResourcesTaskCommand(forest));

                // The dung beetle ball, aimed at a spider, rolls into it (once the camera has come to rest over the hive).
                EnemyMobileUnit spider = Place<EnemyMobileUnit>(UnitType.Enemy_CrabSpider, 12, 3);
                EngineHost.RunSeconds(3f);
                g_Device.Drag("DungBeetleBall(Clone)", "CrabSpider(Clone)");
                RunUntil(() => spider.unitData.healthPoints < spider.unitData.maxHealthPoints, 3f);
                RunUntil(() => UnityEngine.Object.FindObjectOfType<DungBeetleBall>() == null, 5f);

                // With the water tank full the boost button shows: the boost doubles the towers' efficiency while it drains the water.
                resources.SetAvailableResources(FieldResource.ResourceType.Water, 50f);
                g_Device.Click("WaterBoost/Boost");
                FriendlyUnitData heavy = (FriendlyUnitData)TowerOf(UnitType.HeavyTower).unitData;
                Assert.Equal(2f, heavy.currentEfficiency);

                bool emptied = false;
                RunUntil(() => !level.IsBoosted() && emptied && forest.GetComponent<HoneyDewFog>() != null && resources.GetAvailableResources(FieldResource.ResourceType.HoneyDew) > 0f
                    && grid.GetHexTile(meadow.coords).resources.AllResourcesFull(), 30f,
                    () => emptied |= grid.GetHexTile(meadow.coords).resources.AllResourcesDepleted());
                Assert.Equal(0f, resources.GetAvailableResources(FieldResource.ResourceType.Water));
                Assert.Equal(1f, heavy.currentEfficiency);
                Assert.False(forest.GetComponent<HoneyDewFog>().fogged);
                Assert.Contains(besideMeadow, c => grid.GetHexTile(c).hexTileType == HexTile.TileType.Meadow);

                // The plane sprays its target field and the fields beside it; the factory, once built, pollutes the land around it when the level's script starts it.
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<PesticideCloudController>());
                Assert.True(grid.IsTileBlocked(At(2, 1), BlockFlags.BLOCKED_BY_PESTICIDE));
                Assert.True(grid.IsTileBlocked(At(1, 2), BlockFlags.BLOCKED_BY_PESTICIDE));
                RunUntil(() => grid.GetHexTile(At(3, 10)).hexTileType == HexTile.TileType.PollutedForest, 40f);
                Assert.Equal(HexTile.TileType.PollutedDesert, grid.GetHexTile(At(3, 8)).hexTileType);
            }
        }

        [Fact]
        public void InfectedBeesAreHealedByTheScorpionBoughtWithPollen()
        {
            using (new GameHost())
            {
                StartLevel03();
                Level level = Level.Instance();
                // The infested bee from the hornet HQ infects the bees it meets on its way and the hive it reaches.
                WorkerBee bee = null;
                RunUntil(() => level.IsInfected() && (bee = UnityEngine.Object.FindObjectsOfType<WorkerBee>().FirstOrDefault(b => b.isInfected)) != null, 30f);
                EngineHost.RunSeconds(2f);   // input is refused for a moment after a dialog ends
                float pollen = level.GetResources().GetAvailableResources(FieldResource.ResourceType.Pollen);

                g_Device.Click("Scorpion");
                Assert.Equal(pollen - GameParams.globalParameters.scorpionPrice.pollen, level.GetResources().GetAvailableResources(FieldResource.ResourceType.Pollen));
                Assert.True(level.IsHealing() && bee.isHealing);
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<ScorpionHeal>());
                RunUntil(() => !level.IsHealing(), 10f);
                Assert.False(level.IsInfected());
                Assert.False(bee.isInfected || bee.isHealing);
                EngineHost.RunSeconds(6f);
                Assert.Null(UnityEngine.Object.FindObjectOfType<ScorpionHeal>());
            }
        }
    }
}
