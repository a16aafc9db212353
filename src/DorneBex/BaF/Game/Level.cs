/*
 * Runs one playable level: it builds the hex map and every placed object from a level file, then
 * drives waves, resources, hive damage and the end of the level. Awake loads the level file chosen
 * by LevelManager and calls Initialise, which rebuilds the grid and then either sets up the
 * runtime pieces (hive, starting bees, capacities, spawners and WaveLogic, towers, hazards, object
 * pools) or, outside play mode, only places the hive. While the level runs, Update, the sustenance
 * coroutine and the event handlers share the ResourceContainer, the health points and the running
 * and completed flags. Build, upgrade, sell and bee production calls spend from that container.
 * LevelCompleted and LevelFailed end the run once, save stars and honeydew, and send analytics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using DorneBex.Utils;
using DorneBex.BaF;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.BaF.Config;
using DorneBex.BaF.SFX;
using DorneBex.BaF.UI;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;
using DorneBex.Utils.Gestures;
using System.Diagnostics;
using DorneBex.Utils.ObjectPooling;
using DorneBex.Utils.MeshBaking;
using static DorneBex.Utils.SystemTime;
using DorneBex.BaF.ScriptSequence;
using DorneBex.BaF.Audio;
using DorneBex.BaF.UnityServices;
using Debug = UnityEngine.Debug;
using System;

namespace DorneBex.BaF.Game
{
    public class Level : MonoBehaviour
    {
        //----------HIVE STATES----------
        public enum Strengh
        {
            Normal,
            Heal,
            Armor,
            HealArmor

        }

        //----------WAVE STATES----------
        public enum WaveDifficulty
        {
            Easy,
            Medium,
            Hard
        }

        public delegate void DelegateBuildingSelected(Building in_Building);
        public static event DelegateBuildingSelected OnBuildingSelected;

        public delegate void DelegateTileSelected(HexTile in_Tile, AxialCoords in_TileCoords);
        public static event DelegateTileSelected OnTileSelected;

        public delegate void DelegateUnitSelected(Unit in_Unit);
        public static event DelegateUnitSelected OnUnitSelected;

        /// <summary>
        /// Listeners receive the resource's new total, not the change; the value is only raised
        /// when it differs from the last value reported.
        /// </summary>
        public delegate void DelegateResourcesUpdated(FieldResource.ResourceType in_ResourceType, float in_NewAmount);
        public static event DelegateResourcesUpdated OnResourcesUpdated;

        /// <summary>
        /// Carries the container's HoneyDew total after the addition, not the amount that was just
        /// added.
        /// </summary>
        public delegate void DelegateHoneyDewAdded(float in_NewAmount);
        public static event DelegateHoneyDewAdded OnHoneyDewAdded;

        public delegate void DelegateLevelLoaded();
        public static event DelegateLevelLoaded OnLevelLoaded;

        public delegate void DelegateLevelUnloaded();
        public static event DelegateLevelUnloaded OnLevelUnloaded;

        public delegate void DelegateLevelCompleted();
        public static event DelegateLevelCompleted OnLevelCompleted;

        public delegate void DelegateLevelFailed();
        public static event DelegateLevelFailed OnLevelFailed;

        public delegate void DelegateLevelContinuedAfterDefeat();
        public static event DelegateLevelContinuedAfterDefeat OnLevelContinuedAfterDefeat;

        public delegate void DelegateWaveCompleted(int in_Wave);
        public static event DelegateWaveCompleted OnWaveCompleted;

        public delegate void DelegateWaveStarted(int in_Wave);
        public static event DelegateWaveStarted OnWaveStarted;

        public delegate void DelegateHiveTemperatureChanged(float in_Delta, float in_NewTemperature);
        public static event DelegateHiveTemperatureChanged OnHiveTemperatureChanged;

        public delegate void DelegateOverheatStarted();
        public static event DelegateOverheatStarted OnOverheatStarted;

        public delegate void DelegateOverheatEnded();
        public static event DelegateOverheatEnded OnOverheatEnded;

        public delegate void DelegateBoostLevelReached();
        public static event DelegateBoostLevelReached OnBoostLevelReached;

        public delegate void DelegateBoostStarted();
        public static event DelegateBoostStarted OnBoostStarted;

        public delegate void DelegateBoostEnded();
        public static event DelegateBoostEnded OnBoostEnded;

        public delegate void DelegateCancelHarvest(HexTile.TileType in_FieldType);
        public static event DelegateCancelHarvest OnCancelHarvest;

        public delegate void DelegateHarvestRegistered(HexTile.TileType in_FieldType, Unit in_Unit);
        public static event DelegateHarvestRegistered OnHarvestRegistered;

        public delegate void DelegateHarvestDeregistered(HexTile.TileType in_FieldType, Unit in_Unit);
        public static event DelegateHarvestDeregistered OnHarvestDeregistered;

        public delegate void DelegateMountedBeeRegistered(MobileUnit in_WorkerBee, Tower in_Tower);
        public static event DelegateMountedBeeRegistered OnMountedBeeRegistered;

        public delegate void DelegateMountedBeeDeregistered(MobileUnit in_WorkerBee, Tower in_Tower);
        public static event DelegateMountedBeeDeregistered OnMountedBeeDeregistered;

        public delegate void DelegateHealthPointsChanged(int in_NewHealthPoints, int in_MaxHealthPoints);
        public static event DelegateHealthPointsChanged OnHealthPointsChanged;

        public delegate void DelegateHiveInfectionStateChanged(bool in_NewState);
        public static event DelegateHiveInfectionStateChanged OnHiveInfectionStateChanged;
        public event DelegateHiveInfectionStateChanged OnHiveInfectionStateChangedNonStatic;

        public delegate void DelegateInfectionHealingStarted();
        public static event DelegateInfectionHealingStarted OnInfectionHealingStarted;

        public delegate void DelegateInfectionHealingEnded();
        public static event DelegateInfectionHealingEnded OnInfectionHealingEnded;

        public delegate void DelegateHoneyDewMultiplierChanged(int in_NewValue);
        public static event DelegateHoneyDewMultiplierChanged OnHoneyDewMultiplierChanged;

        public delegate void DelegateBeeTransferedResource(WorkerBee in_Bee, FieldResource.ResourceType in_Type);
        public static event DelegateBeeTransferedResource OnBeeTransferedResource;

        public static string g_LevelFilename = string.Empty;

        /// <summary>
        /// Set in Awake, so the most recently awakened Level is the one that Instance() returns.
        /// </summary>
        static private Level g_Instance;

        public LevelFile levelFile;

        /// <summary>
        /// Used twice: as the delay between sustenance payments and as the divisor that turns one
        /// payment into a per-second cost.
        /// </summary>
        [SerializeField]
        private float m_UnitSustenanceInterval = 1.0f;

        [SerializeField]
        private HexGrid m_HexGrid;
        [SerializeField]
        private EnemySpawner m_EnemySpawnerPrefab;
        [SerializeField]
        private Facility m_FacilityPrefab;
        [SerializeField]
        private PlaneController m_PlanePrefab;
        [SerializeField]
        private GameObject m_DungBeetlePrefab;
        [SerializeField]
        private ResourcePickup m_ResourcePickupPrefab;

        [SerializeField]
        private Transform m_TileMarkerPrefab;

        [SerializeField]
        private LevelConfig m_Config = null;

        [SerializeField]
        private RuntimeAnimatorController m_LevelIntroSequence = null;

        private ResourceContainer m_ResourceContainer;
        private List<Unit> m_FriendlyUnits = new List<Unit>();
        private int m_CurrentHealthPoints;
        private EnemySpawner m_CurrentSpawner = null;
        private bool m_Starving = false;
        private int m_LevelNumber;

        /// <summary>
        /// Harvest rate is sampled every m_HarvestRateInterval seconds from
        /// m_AccumulatedHarvestedResources and published as a per-second figure in
        /// m_CurrentHarvestRate.
        /// </summary>
        private float m_HarvestRateTimer = 0.0f;
        private ResourcePackage m_CurrentHarvestRate = new ResourcePackage();
        private ResourcePackage m_AccumulatedHarvestedResources = new ResourcePackage();
        private float m_HarvestRateInterval = 5.0f;
        private ResourcePackage m_CurrentTotalSustenanceCost = new ResourcePackage();

        /// <summary>
        /// The timer counts down in Update; m_WorkerBeeCooldownTime is the full length after the
        /// permanent upgrade is applied, used to reset the timer and to normalise it.
        /// </summary>
        private float m_WorkerBeeCooldownTimer = 0.0f;
        private float m_WorkerBeeCooldownTime;

        private bool m_BoostActive = false;
        private bool m_IsInitialised = false;
        [SerializeField]
        private bool m_LevelRunning = false;
        private bool m_IsHiveInfected = false;
        private bool m_IsHealing = false;
        private bool m_LevelCompleted = false;
        /// <summary>
        /// These two rules are on by default and can only be switched off through the write-only
        /// properties levelCompletedAtWavesDefeated and levelLooseIfHoneyEmpty.
        /// </summary>
        private bool m_LevelFinishedIfWavesDefeated = true;
        private bool m_LevelLostIfHoneyEmpty = true;

        private Transform m_Marker = null;
        private Transform m_TileMarker = null;

        private bool m_SpawnUpdateEnabled = true;

        /// <summary>
        /// Keyed by unit, so a unit can hold only one harvest entry at a time; the value is the
        /// field type it harvests.
        /// </summary>
        private Dictionary<Unit, HexTile.TileType> m_Harvests = new Dictionary<Unit, HexTile.TileType>();
        /// <summary>
        /// Keyed by the mounted worker bee; the value is the tower it sits in.
        /// </summary>
        private Dictionary<MobileUnit, Tower> m_MountedBees = new Dictionary<MobileUnit, Tower>();

        private WaveLogic m_WaveLogic;
        private List<AxialCoords> m_PesticideTargets = new List<AxialCoords>();
        /// <summary>
        /// Last resource totals that were reported, used by OnAvailableResourcesChanged to compute
        /// deltas; first filled at the end of Initialise.
        /// </summary>
        private ResourcePackage m_PreviousResources = new ResourcePackage();
        private float m_PlayTimer;
        private int m_ContinueCount;
        /// <summary>
        /// Goes up by one for each wave completed while the hive still has health, and multiplies
        /// the HoneyDew credited at level completion.
        /// </summary>
        private int m_HoneyDewMultiplier;
        private bool m_SpecialTaskCompleted;

        [HideInInspector]
        public string levelFilename = string.Empty;

        public bool isLevelStarted = false;

        private SpecialTaskBase m_SpecialLevelTask;

        public static Level Instance()
        {
            return g_Instance;
        }

        /// <summary>
        /// Registers the singleton and picks a level file before anything else can query it: a
        /// level queued in LevelManager takes priority over one assigned in the Inspector.
        /// </summary>
        private void Awake()
        {
            g_Instance = this;
            m_ResourceContainer = GetComponent<ResourceContainer>();

            // LevelManager.levelToLoad overrides the serialized levelFile, so the Inspector value
            // only matters when nothing was queued.
            if (LevelManager.levelToLoad != null)
            {
                levelFile = LevelManager.levelToLoad;
            }

            // With a level file, or with no grid in the scene, the grid is rebuilt from the file;
            // otherwise the grid already in the scene is kept and Initialise gets no level data.
            if (m_HexGrid == null || levelFile != null)
            {
                LoadLevelData(levelFile);
            }
            else
            {
                Initialise(null);
            }

            HexMenuContextObject.ResetEnabledObjectTypes();
        }

        /// <summary>
        /// Every per-frame timer here advances only while m_LevelRunning is true, so once the level
        /// ends or fails the waves, harvest sampling, bee cooldown and play clock all stop.
        /// </summary>
        void Update()
        {
            if (m_LevelRunning)
            {
                // Wave spawning pauses while a character dialog is open or spawn updating was
                // turned off with SetSpawnUpdatingEnabled; the other timers keep running.
                if (m_SpawnUpdateEnabled && m_WaveLogic != null && !CharacterDialog.isActive)
                {
                    m_WaveLogic.Update();   
                }

                // Each time the timer runs out, totals gathered since the last sample are divided
                // by the interval. For example, 10 nectar gathered over the 5-second interval
                // gives a rate of 2 per second; the accumulator is then cleared and the timer
                // restarted.
                m_HarvestRateTimer -= Time.deltaTime;
                if (m_HarvestRateTimer <= 0.0f)
                {
                    m_CurrentHarvestRate.nectar = m_AccumulatedHarvestedResources.nectar / m_HarvestRateInterval;
                    m_CurrentHarvestRate.pollen = m_AccumulatedHarvestedResources.pollen / m_HarvestRateInterval;
                    m_CurrentHarvestRate.water = m_AccumulatedHarvestedResources.water / m_HarvestRateInterval;
                    m_AccumulatedHarvestedResources.Reset();
                    m_HarvestRateTimer = m_HarvestRateInterval;
                }

                // The timer is allowed to go slightly below zero; ProduceMobileUnit only checks
                // whether it is above zero.
                if (m_WorkerBeeCooldownTimer > 0.0f)
                {
                    m_WorkerBeeCooldownTimer -= Time.deltaTime;
                }

                // Only unpaused time counts toward m_PlayTimer, which is what the play-time star
                // and the playTime property use.
                if (!PauseManager.IsPaused())
                {
                    m_PlayTimer += Time.deltaTime;
                }
            }

        }

        /// <summary>
        /// Each handler is removed before it is added so that repeated enable calls never leave it
        /// subscribed twice.
        /// </summary>
        private void OnEnable()
        {
            GestureManager.OnGestureDetected -= OnGestureDetected;
            GestureManager.OnGestureDetected += OnGestureDetected;

            UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
            UnitManager.OnBuildingRegistered += OnBuildingRegistered;
            UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
            UnitManager.OnBuildingDeregistered += OnBuildingDeregistered;
            UnitManager.OnUnitRegistered -= OnUnitRegistered;
            UnitManager.OnUnitRegistered += OnUnitRegistered;
            UnitManager.OnUnitDeregistered -= OnUnitDeregistered;
            UnitManager.OnUnitDeregistered += OnUnitDeregistered;

            Level.OnLevelCompleted -= HandleLevelCompleted;
            Level.OnLevelCompleted += HandleLevelCompleted;
            Level.OnLevelFailed -= HandleLevelFailed;
            Level.OnLevelFailed += HandleLevelFailed;

            m_ResourceContainer.OnAvailableResourcesChanged -= OnAvailableResourcesChanged;
            m_ResourceContainer.OnAvailableResourcesChanged += OnAvailableResourcesChanged;

            PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;
            PersistenceManager.OnPermanentUpgradeUnlocked += HandlePermanentUpgradeUnlocked;

            // Starts the self-repeating sustenance loop; OnDisable stops it through
            // StopAllCoroutines.
            StartCoroutine(PayUnitSustenance());
        }

        /// <summary>
        /// Stops the sustenance, boost, healing and continue coroutines, raises OnLevelUnloaded for
        /// listeners and removes the handlers subscribed in OnEnable.
        /// </summary>
        private void OnDisable()
        {
            StopAllCoroutines();

            if (OnLevelUnloaded != null)
            {
                OnLevelUnloaded();
            }
            GestureManager.OnGestureDetected -= OnGestureDetected;

            UnitManager.OnBuildingRegistered -= OnBuildingRegistered;
            UnitManager.OnBuildingDeregistered -= OnBuildingDeregistered;
            UnitManager.OnUnitRegistered -= OnUnitRegistered;
            UnitManager.OnUnitDeregistered -= OnUnitDeregistered;

            Level.OnLevelCompleted -= HandleLevelCompleted;
            Level.OnLevelFailed -= HandleLevelFailed;

            m_ResourceContainer.OnAvailableResourcesChanged -= OnAvailableResourcesChanged;

            PersistenceManager.OnPermanentUpgradeUnlocked -= HandlePermanentUpgradeUnlocked;
        }
        
        /// <summary>
        /// Loads a level in a fixed order: a new grid is built from the file and stale scene
        /// objects are cleared, then runtime or editor setup runs. After that the level is marked
        /// running, the resource baseline is recorded and OnLevelLoaded is raised. With null data
        /// the existing grid and config are kept.
        /// </summary>
        private void Initialise(LevelFile in_LevelData)
        {
            Stopwatch loadingWatch = Stopwatch.StartNew();

            m_ResourceContainer = GetComponent<ResourceContainer>();
            m_Marker = transform.FindChild("Marker");
            HideMarker();

            if(in_LevelData != null)
            {
                levelFile = in_LevelData;

                // The old grid is destroyed immediately rather than at end of frame so it is
                // already gone when the replacement is built and when ClearLevel searches the
                // scene.
                if(m_HexGrid != null)
                {
                    DestroyImmediate(m_HexGrid.gameObject);
                }

                Stopwatch stopWatch = Stopwatch.StartNew();
                m_HexGrid = HexGridManager.Instance().CreateHexGrid(in_LevelData.hexGridWidth, in_LevelData.hexGridHeight, in_LevelData.hexGridData, in_LevelData.borderTileTypes, in_LevelData.borderEdgeTileType);
                stopWatch.Stop();
                UnityEngine.Debug.Log("HexGrid loading time: " + stopWatch.Elapsed);
                
                // Removes spawn points, facilities, paths and pesticide placeables left from an
                // earlier load before the new level creates its own.
                ClearLevel();

                m_Config = in_LevelData.config;
            }

            // In play mode the full runtime setup runs and enemy pools are prepared; in the editor
            // only the hive is moved to its saved position.
            if(Application.isPlaying)
            {
                Stopwatch watch = Stopwatch.StartNew();
                InitialiseForRuntime(in_LevelData);
                watch.Stop();
                UnityEngine.Debug.Log("initialisation time: " + watch.Elapsed);
                watch.Reset();
                watch.Start();
                InitialiseEnemies();
                watch.Stop();
                UnityEngine.Debug.Log("enemy initialisation time: " + watch.Elapsed);
            }
            else
            {
                InitialiseForEditor(in_LevelData);
            }
            
            // Resets the run state for a fresh or restarted level: running, not completed, play
            // clock at zero.
            m_LevelRunning = true;
            m_LevelCompleted = false;
            m_PlayTimer = 0.0f;

            // Records the starting totals so that the first OnAvailableResourcesChanged call
            // reports a real change instead of the whole amount.
            foreach (FieldResource.ResourceType resType in FieldResource.GetTypes())
            {
                m_PreviousResources.SetResource(resType, m_ResourceContainer.GetAvailableResources(resType));
            }

            if (OnLevelLoaded != null)
            {
                OnLevelLoaded();
            }

            // Keeps the level number for later analytics and the currentLevelNumber property, and
            // sends the level-started event with an id of the form "Level_" plus the number, for
            // example "Level_4".
            if (Application.isPlaying && in_LevelData != null)
            {
                //Send tracking event
                m_LevelNumber = in_LevelData.levelNumber;
                Debug.Log("level number = " + m_LevelNumber);
                UnityAnalyticsIntegration.CustomEvent(UnityAnalyticsIntegration.EVENT_LEVEL_STARTED, new Dictionary<string, object>() { { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + in_LevelData.levelNumber} });
            }

            loadingWatch.Stop();
            UnityEngine.Debug.Log("Level loading time: " + loadingWatch.Elapsed);
        }

        /// <summary>
        /// Builds everything that exists only while playing, in order: script sequences, hive,
        /// starting bees, capacities and starting resources, spawners and WaveLogic, tower
        /// replacement, hazards, facilities, health, tower unlocks, bee cooldown and the special
        /// task.
        /// </summary>
        private void InitialiseForRuntime(LevelFile in_LevelData)
        { 
            //Script sequence
            if (in_LevelData != null)
                ScriptSequenceManager.SetLevelScriptSequence_(in_LevelData.scriptSequence);
            ScriptSequenceManager.SetLevelScriptSequence_(m_LevelIntroSequence);

            //Hive
            if(in_LevelData != null)
            {
                BeeHive.Instance().coords = in_LevelData.hivePosition;
            }
            else
            {
                BeeHive.Instance().coords = m_HexGrid.ConvertWorldCoordsToAxialCoords(BeeHive.Instance().transform.position);
            }

            // Damage to the hive comes only through OnAttackerReachedHive; the remove-then-add
            // keeps a reload from subscribing it twice.
            BeeHive.Instance().OnUnitEnterRange -= OnAttackerReachedHive;
            BeeHive.Instance().OnUnitEnterRange += OnAttackerReachedHive;

            //Starting Worker Bees
            for (int i = in_LevelData != null ? in_LevelData.honeyBeeStartCount : 0; i > 0; i--)
            {
                // Every starting bee is placed on the tile at q-1, r+1 from the hive, with a
                // random offset of up to half a unit on x and z and a facing of 150 degrees plus
                // or minus 30, so the group does not stack on one point.
                var workerBee = UnitManager.Instance().CreateFriendlyUnit(UnitManager.UnitType.WorkerBee) as MobileUnit;

                workerBee.coords = new AxialCoords(BeeHive.Instance().coords.q - 1, BeeHive.Instance().coords.r + 1);
                workerBee.transform.position = workerBee.transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0.0f, UnityEngine.Random.Range(-0.5f, 0.5f));
                workerBee.transform.rotation = Quaternion.AngleAxis(150.0f + UnityEngine.Random.Range(-30.0f, 30.0f), Vector3.up);
            }

            //Resources
            FieldResource.ResourceType[] resTypes = FieldResource.GetTypes();
            // A capacity of -1 in the config means unlimited and becomes float.MaxValue; other
            // values are applied as given.
            foreach (var resType in resTypes)
            {
                float capacity = m_Config.initialResourceCapacities.GetResource(resType);
                if (capacity == -1.0f){ capacity = float.MaxValue; }
                m_ResourceContainer.ChangeResourceCapacity(resType, capacity);
            }
            // HoneyDew is not taken from the config; its capacity is always 10000.
            m_ResourceContainer.ChangeResourceCapacity(FieldResource.ResourceType.HoneyDew, 10000.0f);
            
            // Runs after the loop so the nectar capacity set there is replaced by the config value
            // raised by the GlobalNectarCapacity upgrade, and before the starting resources are
            // set.
            UpdateNectarCapacity();
            m_ResourceContainer.SetAvailableResources(m_Config.initialResources);

            //Spawns/Waves
            if(in_LevelData != null)
            {
                // Each non-null spawn point gets its own spawner instance with a new ID; null
                // entries in the array are skipped, which matches how SaveLevelData leaves unused
                // slots.
                if (in_LevelData.spawnPoints != null)
                {
                    List<EnemySpawner> spawners = new List<EnemySpawner>();

                    foreach (var sp in in_LevelData.spawnPoints)
                    {
                        if (sp != null)
                        {
                            var inst = Instantiate(m_EnemySpawnerPrefab.transform);
                            var spawner = inst.GetComponent<EnemySpawner>();
                            spawner.GenerateID();
                            // A spawn point with no path, or an empty one, is flagged as using the
                            // default path and no explicit path is set on the spawner.
                            bool hasDefaultPath = sp.path == null || sp.path.Count == 0;
                            spawner.SetSpawnCoords(sp.spawnPosition, hasDefaultPath);

                            if (!hasDefaultPath)
                            {
                                spawner.SetPath(sp.path);
                            }

                            spawners.Add(spawner);
                            spawner.GetComponent<SpawnPointMeshSwitcher>().SetType(sp.type, sp.spawnPosition);

                            //Set Tile type
                            HexTile tile = Level.Instance().GetHexGrid().GetHexTile(sp.spawnPosition);
                            // The tile under each spawner becomes a SpawnPoint tile.
                            Level.Instance().GetHexGrid().ReplaceHexTile(tile, HexGridManager.Instance().CreateHexTile(HexTile.TileType.SpawnPoint), false);
                        }
                    }

                    // WaveLogic exists only when the level file has a spawn point array; members
                    // such as currentWaveIndex, maxHoneyDewMultiplier and the continue flow
                    // dereference it and need it to be set.
                    m_WaveLogic = new WaveLogic(in_LevelData.config.waves, spawners);
                    m_WaveLogic.OnWaveCompleted += HandleWaveCompleted;
                    m_WaveLogic.OnWaveStarted += HandleWaveStarted;
                    m_WaveLogic.OnAllWavesDefeated += OnAllWavesDefeated;
                    m_WaveLogic.OnWaveStartedManually += HandleWaveStartedManually;
                }
            }

            //Destroy destructible objects in map
            Tower[] towersInMap = GameObject.FindObjectsOfType<Tower>();
            // Towers already present in the scene are destroyed so that only the towers listed in
            // the level file remain.
            for (int i = 0; i < towersInMap.Length; i++)
            {
                towersInMap[i].Destroy();
            }

            //Towers
            if(in_LevelData != null)
            {
                if (in_LevelData.towers != null)
                {
                    foreach (var towerData in in_LevelData.towers)
                    {
                        if (towerData != null)
                        {
                            // Each saved tower is created at its coordinates with its saved level
                            // and, if beeInside is set, a newly created worker bee is mounted in
                            // it.
                            Unit tower = UnitManager.Instance().CreateFriendlyUnit(towerData.type);
                            tower.coords = towerData.coords;

                            if (towerData.beeInside)
                            {
                                (tower as Tower).MountWorkerBee(UnitManager.Instance().CreateFriendlyUnit(UnitManager.UnitType.WorkerBee) as MobileUnit);
                            }

                            (tower.unitData as FriendlyUnitData).level = towerData.level;

                            // The tower's tile becomes a Tower tile; SellUnit depends on this type
                            // to turn the tile back into desert.
                            var hexTile = m_HexGrid.GetHexTile(towerData.coords);
                            if (hexTile != null)
                            {
                                m_HexGrid.ReplaceHexTile(hexTile, HexGridManager.Instance().CreateHexTile(HexTile.TileType.Tower), false);
                            }
                        }
                    }
                }
            }

            //Zombee hoods
            if(in_LevelData != null)
            {
                if (in_LevelData.zombeeHoodPositions != null)
                {
                    // Each zombee hood position gets an enemy unit of type Enemy_ZombeeHood placed
                    // on those coordinates.
                    foreach (var sp in in_LevelData.zombeeHoodPositions)
                    {
                        var zc = UnitManager.Instance().CreateEnemyUnit(UnitManager.UnitType.Enemy_ZombeeHood);
                        zc.coords = sp;
                    }
                }
            }

            //Dungbeetle balls
            if(in_LevelData != null)
            {
                if (in_LevelData.dungBeetleBallPositions != null)
                {
                    foreach (var coord in in_LevelData.dungBeetleBallPositions)
                    {
                        // Each ball is created at the world position of its tile and then told its
                        // axial coordinates.
                        GameObject beetleBall = Instantiate(m_DungBeetlePrefab, m_HexGrid.ConvertAxialCoordsToWorldCoords(coord), Quaternion.identity);
                        beetleBall.GetComponent<DungBeetleBall>().PlaceInLevel(coord);
                    }
                }
            }

            //Plane
            if(in_LevelData != null)
            {
                if (in_LevelData.pesticideTargets != null)
                {
                    // Targets are copied into m_PesticideTargets, and one plane is created
                    // whenever the array exists, even if it is empty.
                    m_PesticideTargets.Clear();

                    foreach (var pestData in in_LevelData.pesticideTargets)
                    {
                        m_PesticideTargets.Add(pestData.targetCoords);
                    }

                    Instantiate(m_PlanePrefab.gameObject);
                }
            }

            if(in_LevelData != null)
            {
                if (in_LevelData.factoryData != null)
                {
                    foreach (var factoryData in in_LevelData.factoryData)
                    {
                        // Each facility is built from its saved data and parented under the level
                        // object.
                        var facility = Instantiate(m_FacilityPrefab);
                        facility.Initialize(factoryData);
                        facility.transform.parent = transform;
                    }
                }
            }

            //Hp
            if (m_Config != null)
                m_CurrentHealthPoints = m_Config.inititialHealthPoints;

            //unlock defined towers
            foreach (var towerUnitType in m_Config.unlockedTowers)
            {
                // Towers the level config lists are unlocked in persistent progress, so the unlock
                // stays after the level ends.
                PersistenceManager.UnlockTower(towerUnitType);
            }

            // Reads the current BeeProductionSpeed upgrade so the first cooldown already has the
            // right length.
            UpdateWorkerBeeCooldownTime();

            // The multiplier starts at zero, so a level ended before any wave completes credits no
            // HoneyDew.
            m_HoneyDewMultiplier = 0;

            // The special task is loaded from Resources under Levels/SpecialTasks/ by name,
            // instantiated, renamed and parented at the level origin; a missing prefab only logs
            // an error and leaves the task null, which later counts as not completed.
            if(in_LevelData != null && in_LevelData.ratingCriteria.specialTaskName != string.Empty)
            {
                string path = "Levels/SpecialTasks/" + in_LevelData.ratingCriteria.specialTaskName;
                GameObject specialTaskPrefab = Resources.Load<GameObject>(path);

                if (specialTaskPrefab != null)
                {
                    GameObject specialTaskInstance = Instantiate(specialTaskPrefab);
                    specialTaskInstance.name = "SpecialLevelTask";
                    m_SpecialLevelTask = specialTaskInstance.GetComponent<SpecialTaskBase>();
                    m_SpecialLevelTask.transform.SetParent(transform);
                    m_SpecialLevelTask.transform.localPosition = Vector3.zero;
                }
                else
                {
                    Debug.LogError("Special Task Prefab not found!");
                }
            }
            else
            {
                Debug.LogWarning("No Special Task defined!");
            }

            // Set last, so IsInitialised is true only once every runtime step above has finished.
            m_IsInitialised = true;
        }

        /// <summary>
        /// Editor-only setup: moves the object tagged Hive to the saved hive position so the map
        /// shows it in place.
        /// </summary>
        private void InitialiseForEditor(LevelFile in_LevelData)
        {
            GameObject hive = GameObject.FindGameObjectWithTag("Hive");
            hive.transform.position = m_HexGrid.ConvertAxialCoordsToWorldCoords(in_LevelData.hivePosition);
        }

        private void InitialiseTowers()
        {
            InitialiseTower(UnitManager.UnitType.MGTower);
            InitialiseTower(UnitManager.UnitType.MGTower_Upgrade1);
            InitialiseTower(UnitManager.UnitType.MGTower_Upgrade2);

            InitialiseTower(UnitManager.UnitType.HeavyTower);
            InitialiseTower(UnitManager.UnitType.HeavyTower_Upgrade1);
            InitialiseTower(UnitManager.UnitType.HeavyTower_Upgrade2);

            InitialiseTower(UnitManager.UnitType.BombardierBeetle);
            InitialiseTower(UnitManager.UnitType.BombardierBeetle_Upgrade1);
            InitialiseTower(UnitManager.UnitType.BombardierBeetle_Upgrade2);

            InitialiseTower(UnitManager.UnitType.MineThrower);
            InitialiseTower(UnitManager.UnitType.MineThrower_Upgrade1);
            InitialiseTower(UnitManager.UnitType.MineThrower_Upgrade2);

            InitialiseTower(UnitManager.UnitType.WatchTower);
            InitialiseTower(UnitManager.UnitType.WatchTower_Upgrade1);
            InitialiseTower(UnitManager.UnitType.WatchTower_Upgrade2);

            InitialiseTower(UnitManager.UnitType.SlowDownTower);
            InitialiseTower(UnitManager.UnitType.SlowDownTower_Upgrade1);
            InitialiseTower(UnitManager.UnitType.SlowDownTower_Upgrade2);
        }

        private void InitialiseTower(UnitManager.UnitType in_UnitType)
        {
            if(PersistenceManager.IsTowerUnlocked(in_UnitType))
            {
                InitialiseUnit(in_UnitType, 1, LayerMask.NameToLayer("Building"));
            }
        }

        /// <summary>
        /// Sizes the enemy pools for the busiest wave. Per wave, sub-wave amounts of the same unit
        /// type are summed; across waves the largest total per type is kept. For example, sub-waves
        /// of 5 and 3 ants in wave one and 6 in wave two give a pool of 8 ants.
        /// </summary>
        private void InitialiseEnemies()
        {
            Dictionary<UnitManager.UnitType, int> unitAmounts = new Dictionary<UnitManager.UnitType, int>();

            for (int i = 0; i < m_Config.waves.Length; i++)
            {
                WaveConfig waveConfig = m_Config.waves[i];
                Dictionary<UnitManager.UnitType, int> amounts = new Dictionary<UnitManager.UnitType, int>();

                for (int j = 0; j < waveConfig.subWaves.Length; j++)
                {
                    UnitSpawnData data = waveConfig.subWaves[j];
                    if (amounts.ContainsKey(data.unitType))
                    {
                        amounts[data.unitType] += data.amount;
                    }
                    else
                    {
                        amounts.Add(data.unitType, data.amount);
                    }
                }

                // Keeps the larger of the stored maximum and this wave's total; a type seen for
                // the first time is added as it is.
                foreach (var pair in amounts)
                {
                    if (unitAmounts.ContainsKey(pair.Key))
                    {
                        if (unitAmounts[pair.Key] < amounts[pair.Key])
                        {
                            unitAmounts[pair.Key] = amounts[pair.Key];
                        }
                    }
                    else
                    {
                        unitAmounts.Add(pair.Key, pair.Value);
                    }
                }
            }

            foreach (var unitTypeAmountPair in unitAmounts)
            {
                Unit prefab = UnitManager.Instance().GetUnitPrefab(unitTypeAmountPair.Key);
                InitialiseUnit(unitTypeAmountPair.Key, unitTypeAmountPair.Value, LayerMask.NameToLayer("EnemyUnit"));
            }
        }

        /// <summary>
        /// Fills the object pool with in_Amount copies of the unit's prefab, gathers the renderers
        /// of their BakedObject components and bakes them into one mesh registered by layer and
        /// unit type name. A unit type with no prefab is skipped.
        /// </summary>
        private void InitialiseUnit(UnitManager.UnitType in_UnitType, int in_Amount, int in_Layer)
        {
            Unit prefab = UnitManager.Instance().GetUnitPrefab(in_UnitType);
            if (prefab != null)
            {
                List<GameObject> objects = new List<GameObject>();
                ObjectPool.Populate(prefab.gameObject, in_Amount, objects);

                List<GameObject> renderers = new List<GameObject>();

                foreach (GameObject obj in objects)
                {
                    BakedObject bakedObject = obj.GetComponent<BakedObject>();
                    if (bakedObject != null)
                    {
                        renderers.AddRange(bakedObject.GetAllRenderers());
                    }
                }

                // The bake key is the prefab's unitType name, so every pooled unit of one type
                // shares a single baked mesh on that layer.
                MeshBakerManager.Instance.Bake(renderers.ToArray(), in_Layer, prefab.unitType.ToString());

                GameObject baked = MeshBakerManager.Instance.GetBakedMeshObject(in_Layer, prefab.unitType.ToString());
                if (baked != null)
                {
                    // The baked object is switched off right away so it is not shown before any
                    // unit is spawned.
                    baked.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Asks LevelManager to load the same level file again.
        /// </summary>
        public void Restart()
        {
            LevelManager.Instance.LoadLevel(this.levelFile, false);
        }

        /// <summary>
        /// Records which field type a unit is harvesting; a unit already listed is ignored and no
        /// event is raised for it.
        /// </summary>
        public void RegisterHarvest(HexTile.TileType in_FieldType, Unit in_Unit)
        {
            if (!m_Harvests.ContainsKey(in_Unit))
            {
                m_Harvests[in_Unit] = in_FieldType;

                if(OnHarvestRegistered != null)
                {
                    OnHarvestRegistered(in_FieldType, in_Unit);
                }
            }
        }

        /// <summary>
        /// Removes the unit's entry and raises the event only if the unit was listed; the event
        /// passes in_FieldType as given, not the stored value.
        /// </summary>
        public void DeregisterHarvest(HexTile.TileType in_FieldType, Unit in_Unit)
        {
            if (m_Harvests.ContainsKey(in_Unit))
            {
                m_Harvests.Remove(in_Unit);

                if (OnHarvestDeregistered != null)
                {
                    OnHarvestDeregistered(in_FieldType, in_Unit);
                }
            }
        }

        /// <summary>
        /// Mirrors RegisterHarvest for bees inside towers: the first registration of a bee is
        /// stored and announced, repeats are ignored.
        /// </summary>
        public void RegisterMountedBee(MobileUnit in_WorkerBee, Tower in_Tower)
        {
            if (!m_MountedBees.ContainsKey(in_WorkerBee))
            {
                m_MountedBees.Add(in_WorkerBee, in_Tower);

                if (OnMountedBeeRegistered != null)
                {
                    OnMountedBeeRegistered(in_WorkerBee, in_Tower);
                }
            }
        }

        public void DeregisterMountedBee(MobileUnit in_WorkerBee, Tower in_Tower)
        {
            if (m_MountedBees.ContainsKey(in_WorkerBee))
            {
                m_MountedBees.Remove(in_WorkerBee);

                if (OnMountedBeeDeregistered != null)
                {
                    OnMountedBeeDeregistered(in_WorkerBee, in_Tower);
                }
            }
        }

        /// <summary>
        /// Broadcasts the cancel to listeners only; m_Harvests is not changed here.
        /// </summary>
        public void CancelHarvest(HexTile.TileType in_FieldType)
        {
            if (OnCancelHarvest != null)
            {
                OnCancelHarvest(in_FieldType);
            }
        }

        /// <summary>
        /// Resets the AI of the first listed unit harvesting the given field type and returns it,
        /// or null if none is. The entry stays in m_Harvests; only DeregisterHarvest removes it.
        /// </summary>
        public Unit CancelSingleHarvest(HexTile.TileType in_FieldType)
        {
            foreach (var unit in m_Harvests.Keys)
            {
                var fieldType = m_Harvests[unit];
                if (fieldType == in_FieldType)
                {
                    unit.AIController.Reset();
                    return unit;
                }
            }

            return null;
        }

        public bool HealUnit(Unit in_Unit)
        {
            return false;
        }

        /// <summary>
        /// The infection is cleared after GameParams' scorpion healTime, not immediately.
        /// </summary>
        public void StartInfectionHealing()
        {
            StartCoroutine(AnimateInfectionHealing());
        }

        /// <summary>
        /// While the scorpion is shown, IsHealing returns true; after the wait, the infection is
        /// cleared through SetInfected and the healing-ended event is raised.
        /// </summary>
        private IEnumerator AnimateInfectionHealing()
        {
            m_IsHealing = true;
            BeeHive.Instance().InstantiateScorpion();

            if (OnInfectionHealingStarted != null)
            {
                OnInfectionHealingStarted();
            }

            yield return new WaitForSeconds(GameParams.globalParameters.scorpionParameters.healTime);

            SetInfected(false);
            m_IsHealing = false;

            if (OnInfectionHealingEnded != null)
            {
                OnInfectionHealingEnded();
            }
        }

        /// <summary>
        /// The running check makes failure happen once: later calls, including the delayed Invoke
        /// from hive damage, do nothing after the level stopped.
        /// </summary>
        public void LevelFailed()
        {
            if (m_LevelRunning)
            {
                ScriptSequenceManager.LevelFailed();
                m_LevelRunning = false;
                if (OnLevelFailed != null)
                {
                    OnLevelFailed();
                }
            }
        }

        /// <summary>
        /// Ends the level once, saves the completion and credits HoneyDew. With
        /// in_FireLevelCompletedEvent false the event and script-sequence notice are skipped, but
        /// stars and HoneyDew are still saved.
        /// </summary>
        public void LevelCompleted(bool in_FireLevelCompletedEvent = true)
        {
            if (m_LevelRunning)
            {
                m_LevelCompleted = true;
                m_LevelRunning = false;

                // A listener throwing must not stop the save below, so exceptions are passed to
                // ExceptionHandler instead of leaving the method.
                try
                {
                    if (in_FireLevelCompletedEvent && OnLevelCompleted != null)
                    {
                        OnLevelCompleted();
                    }
                }
                catch (Exception e)
                {
                    ExceptionHandler.HandleException(e);
                }

                if(in_FireLevelCompletedEvent)
                {
                    ScriptSequenceManager.LevelCompleted();
                }

                //set completion state in persistence manager
                LevelCompletionData completionData;
                completionData = new LevelCompletionData();

                completionData.ratingCriteria = CurrentLevelFile.ratingCriteria;
                completionData.remainigHoneyPots = m_CurrentHealthPoints;
                completionData.playTime = (int)m_PlayTimer;
                completionData.stars = 1; //level completed star
                // Up to three stars: one for finishing, one for keeping at least
                // minRemainingHoneyPots, one for finishing within maxPlayTime. For example, with a
                // minimum of 3 and a limit of 300, finishing with 4 pots in 320 seconds gives 2
                // stars.
                if(completionData.remainigHoneyPots >= CurrentLevelFile.ratingCriteria.minRemainingHoneyPots)
                {
                    completionData.stars++;
                }
                if (completionData.playTime <= CurrentLevelFile.ratingCriteria.maxPlayTime)
                {
                    completionData.stars++;
                }

                completionData.starData = new LevelStarData();
                completionData.starData.honeyPotStarUnlocked = completionData.remainigHoneyPots >= CurrentLevelFile.ratingCriteria.minRemainingHoneyPots;
                completionData.starData.playTimeStarUnlocked = completionData.playTime <= CurrentLevelFile.ratingCriteria.maxPlayTime;
                // The special-task result is stored only in starData; it is not counted in stars
                // above.
                completionData.starData.specialTaskStarUnlocked = m_SpecialLevelTask != null ? m_SpecialLevelTask.CheckTaskCompleted() : false;

                PersistenceManager.SetLevelCompleted(CurrentLevelFile.id, completionData);

                // Uses the multiplier reached at this point, so waves completed before the end set
                // the payout.
                CreditHarvestedHoneyDew();
                StartHoneyDewRegenerationCountdown();
            }
        }

        /// <summary>
        /// Creates and saves a countdown for the level only when no countdown for this level is
        /// already active.
        /// </summary>
        public void StartHoneyDewRegenerationCountdown()
        {
            if (!Countdown.IsLevelCountdownActive(CurrentLevelFile))
            {
                var levelData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.HoneyDewRegeneration);
                int seconds = levelFile.honeyDewRegenerateSeconds - (int)(levelFile.honeyDewRegenerateSeconds * levelData.percentage);
                seconds = 0;
                Countdown cd = new Countdown(seconds);
                cd.SaveLevelFileCountdown(levelFile);
            }
        }

        /// <summary>
        /// Adds the HoneyDew held in the level, times the wave multiplier, to the persistent total.
        /// For example, 50 HoneyDew with a multiplier of 3 adds 150. The level container is not
        /// emptied here.
        /// </summary>
        public void CreditHarvestedHoneyDew()
        {
            //payout honeydew
            int availableHoneyDew = (int)m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.HoneyDew);
            int currentHoneyDewAmount = PersistenceManager.GetHoneyDewAmount();
            int newHoneyDewAmount = currentHoneyDewAmount + availableHoneyDew * m_HoneyDewMultiplier;
            PersistenceManager.SetHoneyDewAmount(newHoneyDewAmount);
        }

        /// <summary>
        /// Uses DestroyImmediate so the objects are gone at once, which also works in the editor
        /// where deferred Destroy is not processed. Only active spawn points and paths are removed;
        /// facilities and pesticide placeables are removed in any state.
        /// </summary>
        private void ClearLevel()
        {
            GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
            foreach (GameObject go in spawnPoints)
            {
                if (go.activeSelf)
                {
                    DestroyImmediate(go);
                }
            }

            GameObject[] facilities = GameObject.FindGameObjectsWithTag("Facility");
            foreach (var go in facilities)
            {
                DestroyImmediate(go);
            }

            GameObject[] paths = GameObject.FindGameObjectsWithTag("Path");
            foreach (GameObject go in paths)
            {
                if (go != null && go.activeSelf)
                {
                    DestroyImmediate(go);
                }
            }

            AirplaneEditorPlaceable[] pests = GameObject.FindObjectsOfType<AirplaneEditorPlaceable>();
            foreach (AirplaneEditorPlaceable pest in pests)
            {
                DestroyImmediate(pest.gameObject);
            }
        }

        /// <summary>
        /// Every interval, charges all units' upkeep for that interval to the resource container
        /// and reschedules itself. Nothing is charged while a character dialog is open, but the
        /// loop keeps going.
        /// </summary>
        private IEnumerator PayUnitSustenance()
        {
            yield return new WaitForSeconds(m_UnitSustenanceInterval);

            if (!CharacterDialog.isActive)
            {
                ResourcePackage unitSustenance = UnitManager.Instance().GetUnitSustenanceCost(m_UnitSustenanceInterval);
                unitSustenance.water = 0; //this is a hotfix so that the honeytanks in persistence ui wont be charged water
                // Stores upkeep per second. For example, with an interval of 2 seconds a payment
                // of 4 nectar gives 2 nectar per second.
                m_CurrentTotalSustenanceCost.nectar = unitSustenance.nectar / m_UnitSustenanceInterval;
                m_CurrentTotalSustenanceCost.water = unitSustenance.water / m_UnitSustenanceInterval;
                m_CurrentTotalSustenanceCost.pollen = unitSustenance.pollen / m_UnitSustenanceInterval;

                FieldResource.ResourceType[] types = FieldResource.GetTypes();
                // Each type is removed separately; the removed amount is not used.
                foreach (var type in types)
                {
                    float removedResources = m_ResourceContainer.RemoveResources(type, unitSustenance.GetResource(type));
                }
            }

            // Starting a new coroutine rather than looping keeps the payments going until
            // OnDisable stops all coroutines.
            StartCoroutine(PayUnitSustenance());
        }

        /// <summary>
        /// Moves a worker bee's load into the level's store and raises OnBeeTransferedResource once
        /// for each type of which some amount was actually taken.
        /// </summary>
        public ResourcePackage BeeTransferHarvestedResources(WorkerBee in_Bee, ResourceContainer in_HarvestedResources)
        {
            var result = TransferHarvestedResources(in_HarvestedResources);

            FieldResource.ResourceType[] resTypes = FieldResource.GetTypes();
            foreach (var type in resTypes)
            {
                float amount = result.GetResource(type);
                if (amount > 0.0f)
                {
                    if(OnBeeTransferedResource != null)
                    {
                        OnBeeTransferedResource(in_Bee, type);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Pulls each resource type from in_HarvestedResources into the level container and returns
        /// how much of each actually arrived. The gain is measured as the container total after the
        /// transfer minus the total before.
        /// </summary>
        public ResourcePackage TransferHarvestedResources(ResourceContainer in_HarvestedResources)
        {
            // The returned package holds only this transfer; the amounts are also added to the
            // shared accumulator that Update samples.
            ResourcePackage transferred = new ResourcePackage();
            FieldResource.ResourceType[] resTypes = FieldResource.GetTypes();

            foreach (var type in resTypes)
            {
                if (type == FieldResource.ResourceType.HoneyDew)
                {
                    float hdBefore = m_ResourceContainer.GetAvailableResources(type);
                    float hdAdded = m_ResourceContainer.TransferResources(in_HarvestedResources, type) - hdBefore;
                    m_AccumulatedHarvestedResources.Add(type, hdAdded);
                    transferred.Add(type, hdAdded);

					// Reported only when some HoneyDew arrived and the container is not empty
					// afterwards.
					if (OnHoneyDewAdded != null && hdAdded != 0.0f && m_ResourceContainer.GetAvailableResources(type) != 0.0f)
                    {
                        OnHoneyDewAdded(m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.HoneyDew));
                    }
                }
                else
                {
                    float before = m_ResourceContainer.GetAvailableResources(type);
                    float added = m_ResourceContainer.TransferResources(in_HarvestedResources, type) - before;
                    m_AccumulatedHarvestedResources.Add(type, added);
                    transferred.Add(type, added);
                }
            }

            return transferred;
        }

        /// <summary>
        /// Applies the BeeProductionSpeed upgrade as a percentage cut. For example, a 10-second
        /// base with 0.2 gives 8 seconds.
        /// </summary>
        private void UpdateWorkerBeeCooldownTime()
        {
            m_WorkerBeeCooldownTime = GameParams.globalParameters.workerBeeParameters.buildCooldownTime;
            var data = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.BeeProductionSpeed);
            m_WorkerBeeCooldownTime -= m_WorkerBeeCooldownTime * data.percentage;
        }

        /// <summary>
        /// Sets nectar capacity to the config value raised by the GlobalNectarCapacity upgrade. For
        /// example, 100 with 0.25 gives 125. Also called when that upgrade is unlocked mid-level.
        /// </summary>
        private void UpdateNectarCapacity()
        {
            var data = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.GlobalNectarCapacity);
            float nectarCap = m_Config.initialResourceCapacities.nectar;
            m_ResourceContainer.SetResourceCapacity(FieldResource.ResourceType.Nectar, nectarCap + nectarCap * data.percentage);
        }

        /// <summary>
        /// A boost already running is not restarted, but the analytics event is sent on every call.
        /// </summary>
        public void StartBoost()
        {
            if (!IsBoosted())
            {
                StartCoroutine(Boost());
            }
            UnityAnalyticsIntegration.CustomEvent(UnityAnalyticsIntegration.EVENT_WATER_BOOST_ACTIVATED, new Dictionary<string, object>() { { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + currentLevelNumber} });
        }

        /// <summary>
        /// Drains water at a fixed rate until the container is empty, then raises OnBoostEnded;
        /// IsBoosted is true for the whole drain.
        /// </summary>
        private IEnumerator Boost()
        {
            m_BoostActive = true;

            if (OnBoostStarted != null)
            {
                OnBoostStarted();
            }

            //on boost, deplete the water resources from the hive over a certain time until it's gone.
            float maxWaterCapacity = m_ResourceContainer.GetResourceCapacity(FieldResource.ResourceType.Water);
            var levelData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.WaterBoostDuration);
            float duration = GameParams.globalParameters.waterParameters.boostDuration;
            duration += duration * levelData.percentage;

            // The rate is based on full capacity, not the current amount. For example, capacity
            // 100 and a 10-second duration with a 0.5 upgrade gives 15 seconds and about 6.67
            // water per second, so a half-full tank lasts about 7.5 seconds.
            float waterReductionPerSecond = maxWaterCapacity / duration;
            while (m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.Water) > 0)
            {
                m_ResourceContainer.RemoveResources(FieldResource.ResourceType.Water, waterReductionPerSecond * Time.deltaTime);
                // Removes a frame's worth of water using Time.deltaTime, then waits for the end of
                // the frame, so the drain follows game time and stops while time is paused.
                yield return new WaitForEndOfFrame();
            }

            if (OnBoostEnded != null)
            {
                OnBoostEnded();
            }

            m_BoostActive = false;
            yield return null;
        }

        public bool IsBoosted()
        {
            return m_BoostActive;
        }

        /// <summary>
        /// Returns null when the price cannot be paid or, for worker bees, while the cooldown runs.
        /// For worker bees the cooldown is started before the price is taken, and the cooldown
        /// length is read again from the upgrade each time.
        /// </summary>
        public MobileUnit ProduceMobileUnit(UnitManager.UnitType in_UnitType)
        {
            ResourcePackage unitPrice = GameParams.unitDB.GetFriendlyUnitData(in_UnitType).price;

            if (m_ResourceContainer.HasEnoughResources(unitPrice))
            {
                if (in_UnitType == UnitManager.UnitType.WorkerBee)
                {
                    // A worker bee still cooling down costs nothing and returns null, so the
                    // cooldown never starts on a failed attempt.
                    if (m_WorkerBeeCooldownTimer > 0.0f)
                    {
                        return null;
                    }

                    UpdateWorkerBeeCooldownTime();
                    m_WorkerBeeCooldownTimer = m_WorkerBeeCooldownTime;
                }

                // Payment happens before the unit is created.
                m_ResourceContainer.RemoveResources(unitPrice);

                if (in_UnitType == UnitManager.UnitType.WorkerBee)
                {
                    UnityAnalyticsIntegration.CustomEvent(UnityAnalyticsIntegration.EVENT_WORKER_BEE_BUILT, new Dictionary<string, object>() { { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Instance().CurrentLevelFile.levelNumber} });
                }

                return UnitManager.Instance().CreateFriendlyUnit(in_UnitType) as MobileUnit;
            }

            Debug.Log("Not enough resources to produce unit of type " + in_UnitType + ".");
            return null;
        }

        /// <summary>
        /// Charges the price, plays the build sound, sends the tower-built event and creates the
        /// building; returns null without charging if the price cannot be paid.
        /// </summary>
        public Building ProduceBuilding(UnitManager.UnitType in_BuildingType)
        {
            ResourcePackage buildingPrice = GameParams.unitDB.GetFriendlyUnitData(in_BuildingType).price;

            if (m_ResourceContainer.HasEnoughResources(buildingPrice))
            {
				AudioManager.PlaySound( SoundType.Game_TowerBuilt );

                m_ResourceContainer.RemoveResources(buildingPrice);

                UnityAnalyticsIntegration.CustomEvent(
                    UnityAnalyticsIntegration.EVENT_TOWER_BUILT,
                    new Dictionary<string, object>() {
        { UnityAnalyticsIntegration.PARAMETER_TOWER_TYPE, in_BuildingType.ToString() },
        { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Instance().CurrentLevelFile.levelNumber} });

                var building = UnitManager.Instance().CreateFriendlyUnit(in_BuildingType) as Building;
                // New buildings start at the level given by the InitialTowerLevel upgrade, not at
                // the prefab's own level.
                var levelData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.InitialTowerLevel);
                (building.unitData as FriendlyUnitData).level = levelData.value;
                return building;
            }

            Debug.Log("Not enough resources to produce building of type " + in_BuildingType + ".");
            return null;
        }

        /// <summary>
        /// Replaces a tower with its upgrade: the old unit is despawned, the price taken, and the
        /// new unit created from the upgrade prefab with the old level, coordinates and mounted
        /// bee. in_Unit must be a Tower, since the cast result is used without a null check.
        /// </summary>
        public Unit UpgradeUnit(Unit in_Unit, FriendlyUnitAttributeContainer in_UpgradeData)
        {
            ResourcePackage unitPrice = in_UpgradeData.price;

            if (m_ResourceContainer.HasEnoughResources(unitPrice))
            {
                // The old unit is despawned before the new one is created; the new unit then takes
                // its coordinates.
                ObjectPool.Despawn(in_Unit.gameObject);

                RemoveResources(unitPrice);

                Unit newUnit = UnitManager.Instance().CreateUnit(in_UpgradeData.prefab);
                // The upgraded unit keeps the old unit's level.
                int level = (in_Unit.unitData as FriendlyUnitData).level;
                (newUnit.unitData as FriendlyUnitData).level = level;

                // A mounted bee is taken out of the old tower and mounted in the new one, so the
                // upgrade keeps the tower manned.
                if ((in_Unit as Tower).isMounted)
                {
                    MobileUnit bee = (in_Unit as Tower).workerBee;
                    (in_Unit as Tower).DemountWorkerBee(default(AxialCoords), true);
                    (newUnit as Tower).MountWorkerBee(bee);
                }

                newUnit.coords = in_Unit.coords;
                // Tells the old unit which unit replaced it.
                in_Unit.InformUpgrade(newUnit);

                UnityAnalyticsIntegration.CustomEvent(
                    UnityAnalyticsIntegration.EVENT_TOWER_UPGRADED,
                    new Dictionary<string, object>() { {
                        UnityAnalyticsIntegration.PARAMETER_TOWER_UPGRADE_TYPE, in_UpgradeData.unitType.ToString() },
                                                       { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Instance().CurrentLevelFile.levelNumber } });

                return newUnit;
            }

            Debug.Log("Not enough resources to upgrade unit.");
            return null;
        }

        /// <summary>
        /// Refunds the unit's sellValue, shows the pollen part of the refund as floating text,
        /// plays the destroy effect and notifies the unit. For towers it also restores the tile,
        /// frees the bee and sends analytics, then despawns the unit.
        /// </summary>
        public void SellUnit(Unit in_Unit)
        {
            if (in_Unit != null)
            {
                FriendlyUnitData data = in_Unit.unitData as FriendlyUnitData;
                m_ResourceContainer.AddResources(data.sellValue);

                Debug.Log("SellValue " + data.sellValue.pollen);

                Color textCol = GameParams.globalParameters.GetHarvestParameters(FieldResource.ResourceType.Pollen).color;
                Color textColOutline = GameParams.globalParameters.GetHarvestParameters(FieldResource.ResourceType.Pollen).outlineColor;
                // Only the pollen part is shown, cut to a whole number. For example, a refund of
                // 12.7 pollen shows "+12", even if other resource types were refunded too.
                string text = "+" + ((int)data.sellValue.pollen).ToString();

                GUIManager.Instance().CreateBlimp(in_Unit.transform.position, text, textCol, textColOutline);

                FXManager.GetFXInstance(FXManager.FXTypes.DestroyTower, in_Unit.transform.position, new Quaternion());

                in_Unit.InformSell();

                //mark the tile type as desert
                if (in_Unit is Tower)
                {
                    AxialCoords towerCoords = in_Unit.coords;
                    var hexTile = Instance().GetHexGrid().GetHexTile(towerCoords);
                    // Only a tile still of type Tower is changed back to desert; any other tile
                    // type is left unchanged.
                    if (hexTile != null && hexTile.hexTileType == HexTile.TileType.Tower)
                    {
                        Instance().GetHexGrid().ReplaceHexTile(hexTile, HexGridManager.Instance().CreateHexTile(HexTile.TileType.Desert), false);
                    }

                    // The bee is released on the tower's own tile before the tower is despawned.
                    if ((in_Unit as Tower).isMounted)
                    {
                        (in_Unit as Tower).DemountWorkerBee(towerCoords, true);
                    }

                    UnityAnalyticsIntegration.CustomEvent(
                        UnityAnalyticsIntegration.EVENT_TOWER_DESTROYED,
                        new Dictionary<string, object>() {
        { UnityAnalyticsIntegration.PARAMETER_TOWER_TYPE, in_Unit.unitType.ToString() },
        { UnityAnalyticsIntegration.PARAMETER_TOWER_LEVEL, data.level.ToString() },
        { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Instance().CurrentLevelFile.levelNumber} });
                }

                // Despawned last, after its coordinates, data and bee were used above.
                ObjectPool.Despawn(in_Unit.gameObject);
            }
        }

        /// <summary>
        /// Writes the current scene into in_LevelFile: grid data and size, hive position from the
        /// object tagged Hive, config, spawn points with their paths, facilities and pesticide
        /// targets.
        /// </summary>
        public void SaveLevelData(LevelFile in_LevelFile)
        {
            in_LevelFile.hexGridData = m_HexGrid.GetGridData();
            in_LevelFile.hexGridWidth = m_HexGrid.GetGridWidth();
            in_LevelFile.hexGridHeight = m_HexGrid.GetGridHeight();
            in_LevelFile.hivePosition = m_HexGrid.ConvertWorldCoordsToAxialCoords(GameObject.FindGameObjectWithTag("Hive").transform.position);
            in_LevelFile.config = m_Config;

            //Spawn points
            GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
            // Arrays are sized by every tagged spawn point, but inactive ones and those on
            // AxialCoords.zero are skipped, so trailing slots stay empty; the loader skips null
            // entries.
            if (spawnPoints.Length > 0)
            {
                in_LevelFile.spawnPointPositions = new AxialCoords[spawnPoints.Length];
                in_LevelFile.spawnPoints = new SpawnPointData[spawnPoints.Length];

                int i = 0;
                foreach (GameObject go in spawnPoints)
                {
                    if (go.activeSelf)
                    {
                        AxialCoords coords = m_HexGrid.ConvertWorldCoordsToAxialCoords(go.transform.position);
                        // AxialCoords.zero is treated as no valid tile and is not saved.
                        if (coords != AxialCoords.zero)
                        {
                            in_LevelFile.spawnPointPositions[i] = coords;
                            in_LevelFile.spawnPoints[i] = new SpawnPointData();
                            in_LevelFile.spawnPoints[i].spawnPosition = coords;
                            in_LevelFile.spawnPoints[i].path = go.GetComponent<EnemySpawner>().GetPath();
                            i++;
                        }
                    }
                }
            }

            //Facilities
            GameObject[] facilities = GameObject.FindGameObjectsWithTag("Facility");
            // Facilities are saved by position only.
            in_LevelFile.factoryData = new FactoryData[facilities.Length];
            for (int i = 0; i < facilities.Length; ++i)
            {
                in_LevelFile.factoryData[i] = new FactoryData();
                in_LevelFile.factoryData[i].position = facilities[i].GetComponent<Facility>().GetCoords();
            }

            //Airplanes - pesticide targets
            AirplaneEditorPlaceable[] pests = GameObject.FindObjectsOfType<AirplaneEditorPlaceable>();
            // Each pesticide target is the tile under a placeable's world position.
            in_LevelFile.pesticideTargets = new PesticideData[pests.Length];
            for (int i = 0; i < pests.Length; ++i)
            {
                PesticideData data;
                data = new PesticideData();
                data.targetCoords = m_HexGrid.ConvertWorldCoordsToAxialCoords(pests[i].transform.position);
                in_LevelFile.pesticideTargets[i] = data;
            }
        }

        /// <summary>
        /// Same as Initialise with the given file, including rebuilding the grid.
        /// </summary>
        public void LoadLevelData(LevelFile in_LevelFileSO)
        {
            Initialise(in_LevelFileSO);
        }

        /// <summary>
        /// Spawned from the object pool at the origin with no parent; callers position it.
        /// </summary>
        public ResourcePickup CreateResourcePickup()
        {
            return ObjectPool.Spawn(m_ResourcePickupPrefab.gameObject, null, Vector3.zero, Quaternion.identity).GetComponent<ResourcePickup>();
        }

        public void RemoveResources(ResourcePackage in_Resources)
        {
            m_ResourceContainer.RemoveResources(in_Resources);
        }

        /// <summary>
        /// Places the marker half a unit above the tile centre; the tile must exist, as it is used
        /// without a null check.
        /// </summary>
        public void ShowMarker(AxialCoords in_Coords)
        {
            m_Marker.gameObject.SetActive(true);
            HexTile hexTile = m_HexGrid.GetHexTile(in_Coords);
            m_Marker.transform.position = hexTile.transform.position + Vector3.up * 0.5f;
        }

        public void ShowMarker(Vector3 in_WorldPos)
        {
            m_Marker.gameObject.SetActive(true);
            m_Marker.transform.position = in_WorldPos;
        }

        public void HideMarker()
        {
            if (m_Marker != null)
            {
                m_Marker.gameObject.SetActive(false);
            }
        }

        public void ShowTileMarker(AxialCoords in_Coords)
        {
            HexTile hexTile = m_HexGrid.GetHexTile(in_Coords);
            if (hexTile != null)
            {
                ShowTileMarker(hexTile.transform.position);
            }
        }

        /// <summary>
        /// The tile marker is created on first use and reused until HideTileMarker destroys it.
        /// </summary>
        public void ShowTileMarker(Vector3 in_WorldPos)
        {
            if (m_TileMarker == null)
            {
                m_TileMarker = Instantiate(m_TileMarkerPrefab);
            }
            m_TileMarker.position = in_WorldPos;
        }

        /// <summary>
        /// Destroys the marker instead of hiding it, so the next ShowTileMarker creates a fresh
        /// one.
        /// </summary>
        public void HideTileMarker()
        {
            if (m_TileMarker != null)
            {
                Destroy(m_TileMarker.gameObject);
                m_TileMarker = null;
            }
        }

        /// <summary>
        /// Fraction of the worker-bee cooldown still left, from 1 just after producing down to 0.
        /// For example, 4 seconds left of 8 gives 0.5; negative timers clamp to 0.
        /// </summary>
        public float GetRemainingNormalizedWorkerCooldown()
        {
            return Mathf.Clamp01(m_WorkerBeeCooldownTimer / m_WorkerBeeCooldownTime);
        }

        public HexGrid GetHexGrid()
        {
            return m_HexGrid;
        }

        public void SetHexGrid(HexGrid in_HexGrid)
        {
            m_HexGrid = in_HexGrid;
        }

        public void SetSpawnUpdatingEnabled(bool in_Value)
        {
            m_SpawnUpdateEnabled = in_Value;
        }

        public void SetConfig(LevelConfig in_Config)
        {
            m_Config = in_Config;
        }

        public ResourceContainer GetResources()
        {
            return m_ResourceContainer;
        }

        public LevelFile CurrentLevelFile
        {
            get { return levelFile; }
            set { levelFile = value; }
        }

        public int currentHealthPoints
        {
            get { return m_CurrentHealthPoints; }
        }

        /// <summary>
        /// Uses the config's starting health as the maximum, or 0 when no config is set.
        /// </summary>
        public int maxHealthPoints
        {
            get 
            {
                if (m_Config != null)
                    return m_Config.inititialHealthPoints;
                else
                    return 0;
            }
        }

        public WaveLogic waveLogic
        {
            get { return m_WaveLogic; }
        }

        public bool IsInitialised()
        {
            return m_IsInitialised;
        }

        public bool running
        {
            get { return m_LevelRunning; }
        }

        public bool IsInfected()
        {
            return m_IsHiveInfected;
        }

        public bool IsHealing()
        {
            return m_IsHealing;
        }

        /// <summary>
        /// Changes infection state only on a real change. Clearing always applies, but infecting is
        /// refused while a ScorpionHeal is in the scene. The event is raised before the field
        /// changes, so a listener calling IsInfected still sees the old state.
        /// </summary>
        public void SetInfected(bool in_IsInfected)
        {
            if (in_IsInfected == m_IsHiveInfected)
            {
                return;
            }

            ScorpionHeal scorpionHealer = FindObjectOfType<ScorpionHeal>();

            if (!in_IsInfected || (in_IsInfected && scorpionHealer == null))
            {
                if (OnHiveInfectionStateChanged != null)
                {
                    OnHiveInfectionStateChanged(in_IsInfected);
                }

                m_IsHiveInfected = in_IsInfected;
            }
        }

        /// <summary>
        /// Counts the units whose harvest entry matches the field type; units that were only reset
        /// by CancelSingleHarvest are still counted.
        /// </summary>
        public int GetHarvestCount(HexTile.TileType in_FieldType)
        {
            int result = 0;
            foreach (HexTile.TileType type in m_Harvests.Values)
            {
                if (type == in_FieldType)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a new array each call, so callers cannot change the level's list through it.
        /// </summary>
        public AxialCoords[] pesticideTargets
        {
            get { return m_PesticideTargets.ToArray(); }
        }

        /// <summary>
        /// Read straight from the level file, so it reflects saved data rather than
        /// m_PesticideTargets.
        /// </summary>
        public PesticideData[] pesticideData {
			get { return levelFile.pesticideTargets; }
		}

        /// <summary>
        /// Per-second upkeep from the last sustenance payment, refreshed each interval.
        /// </summary>
        public ResourcePackage totalSustenanceCost
        {
            get { return m_CurrentTotalSustenanceCost; }
        }

        public ResourcePackage currentHarvestRate
        {
            get { return m_CurrentHarvestRate; }
        }

        /// <summary>
        /// Write-only: when false, defeating all waves does not complete the level.
        /// </summary>
        public bool levelCompletedAtWavesDefeated
        {
            set { m_LevelFinishedIfWavesDefeated = value; }
        }

        public bool levelLooseIfHoneyEmpty
        {
            set { m_LevelLostIfHoneyEmpty = value; }
        }

        /// <summary>
        /// Uses greater-or-equal, while OnBoostLevelReached fires only when water rises strictly
        /// above the threshold.
        /// </summary>
        public bool boostLevelReached
        {
            get
            {
                return m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.Water) >= GameParams.globalParameters.waterParameters.boostThreshold;
            }
        }

        public bool completed
        {
            get { return m_LevelCompleted; }
        }

        /// <summary>
        /// Needs m_WaveLogic, which exists only for levels that have a spawn point array.
        /// </summary>
        public int currentWaveIndex
        {
            get { return m_WaveLogic.currentWaveIndex; }
        }

        public int playTime
        {
            get { return (int)m_PlayTimer; }
        }

        public int currentLevelNumber
        {
            get { return m_LevelNumber; }
        }

        public int continueCount
        {
            get { return m_ContinueCount; }
        }

        public int honeyDewMultiplier
        {
            get { return m_HoneyDewMultiplier; }
        }

        /// <summary>
        /// The largest multiplier possible equals the number of waves, since each completed wave
        /// adds one.
        /// </summary>
        public int maxHoneyDewMultiplier
        {
            get 
            {
                return m_WaveLogic.maxNumberOfWaves;
            }
        }

        /// <summary>
        /// Checked live from the task each time; false when the level has no special task.
        /// </summary>
        public bool specialTaskCompleted
        {
            get { return m_SpecialLevelTask != null ? m_SpecialLevelTask.CheckTaskCompleted() : false; }
        }

        /// <summary>
        /// Revives a failed level: menus close, health is set back, the run resumes, enemies on the
        /// field die and the current wave is ended.
        /// </summary>
        public void ContinueAfterDefeat()
        {
            StartCoroutine(AnimateContinueAfterDefeat());
        }

        private IEnumerator AnimateContinueAfterDefeat()
        {
            if(MenuManager.Instance() != null)
            {
                MenuManager.Instance().CloseAllMenus();
            }
            else
            {
                Debug.LogError("MenuManager not found!");
            }

            // Waits in unscaled time so the delay passes even while the game is paused.
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));


            if (OnLevelContinuedAfterDefeat != null)
            {
                OnLevelContinuedAfterDefeat();
            }

            // Health always restarts at 3 after a continue, whatever the level's starting value.
            m_CurrentHealthPoints = 3;

            if (OnHealthPointsChanged != null)
            {
                OnHealthPointsChanged(m_CurrentHealthPoints, m_Config.inititialHealthPoints);
            }

            // Resumes the update loop and spawning, which LevelFailed or other callers had
            // stopped.
            m_LevelRunning = true;
            m_SpawnUpdateEnabled = true;

            ScriptSequenceManager.LevelContinued();

            //Kill all enemies currently on the field
            EnemyMobileUnit[] enemies = GameObject.FindObjectsOfType<EnemyMobileUnit>();
            // Only active enemies are killed; inactive pooled ones are left alone.
            for (int i = 0; i < enemies.Length; i++)
            {
                var enemy = enemies[i];
                if (enemy.gameObject.activeSelf)
                {
                    enemy.Kill();
                }
                
            }

            m_ContinueCount++;

            //reset time
            m_WaveLogic.EndCurrentWave();

            // Unpauses only after the wave was ended and the field cleared.
            PauseManager.Resume();
        }

        /// <summary>
        /// Turns container changes into OnResourcesUpdated and OnBoostLevelReached events, using
        /// m_PreviousResources to find the change. Changes from other containers are ignored, and
        /// nothing happens, including updating the stored value, when no one listens to
        /// OnResourcesUpdated.
        /// </summary>
        private void OnAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue)
        {
            try
            {
                if (in_ResourceContainer == m_ResourceContainer)
                {
                    if (OnResourcesUpdated != null)
                    {
                        // A change to the same total does nothing. For example, a stored 40 water
                        // and a new value of 40 send no event.
                        float delta = in_NewValue - m_PreviousResources.GetResource(in_ResourceType);
                        if (delta != 0.0f)
                        {
                            OnResourcesUpdated(in_ResourceType, in_NewValue);

                            m_PreviousResources.SetResource(in_ResourceType, in_NewValue);
                        }
                        
                        // Fires each time water rises while above the threshold, not only when it
                        // first crosses it.
                        if (in_ResourceType == FieldResource.ResourceType.Water && delta > 0.0f && in_NewValue > GameParams.globalParameters.waterParameters.boostThreshold)
                        {
                            if (OnBoostLevelReached != null)
                            {
                                OnBoostLevelReached();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Keeps m_FriendlyUnits in step with UnitManager registrations; enemy units are not
        /// tracked.
        /// </summary>
        private void OnUnitRegistered(MobileUnit in_Unit)
        {
            try
            {
                if (in_Unit.unitData.isFriendly)
                {
                    m_FriendlyUnits.Add(in_Unit);
                }
                else
                {
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnUnitDeregistered(MobileUnit in_Unit)
        {
            try
            {
                if (in_Unit.unitData.isFriendly)
                {
                    m_FriendlyUnits.Remove(in_Unit);
                }
                else
                {
                    
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Friendly buildings join the same list as friendly mobile units.
        /// </summary>
        private void OnBuildingRegistered(Building in_Building)
        {
            try
            {
                if (in_Building.unitData.isFriendly)
                {
                    m_FriendlyUnits.Add(in_Building);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// The building's tile loses its BLOCKED_BY_BUILDING flag for every building, friendly or
        /// not; only friendly ones are removed from the list.
        /// </summary>
        private void OnBuildingDeregistered(Building in_Building)
        {
            try
            {
                m_HexGrid.RemoveBlockFlags(in_Building.coords, BlockFlags.BLOCKED_BY_BUILDING);

                if (in_Building.unitData.isFriendly)
                {
                    m_FriendlyUnits.Remove(in_Building);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Turns taps into selection events: a tap on the Building layer selects the Building above
        /// the hit collider, a tap on the Ground layer selects the tile under the hit point.
        /// Nothing happens while GameLoop reports the game is not running.
        /// </summary>
        private void OnGestureDetected(Gesture in_Gesture)
        {
            try
            {
                if (!GameLoop.Instance().IsGameRunning())
                {
                    return;
                }

                if (in_Gesture.raycastData.collider != null && in_Gesture.type == Gesture.Type.Tap)
                {
                    // Uses GetComponentInParent because the hit collider may be on a child of the
                    // building.
                    if (in_Gesture.raycastData.collider.gameObject.layer == LayerMask.NameToLayer("Building"))
                    {
                        if (OnBuildingSelected != null)
                        {
                            Building building = in_Gesture.raycastData.collider.gameObject.GetComponentInParent<Building>();
                            if (building != null)
                            {
                                OnBuildingSelected(building);
                            }
                        }
                    }
                    else if (in_Gesture.raycastData.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
                    {
                        if (OnTileSelected != null)
                        {
                            // Only the x and z of the hit point are used; AxialCoords.zero is
                            // treated as no tile and selects nothing.
                            AxialCoords tileCoords = m_HexGrid.ConvertRelativeCoordsToAxialCoords(in_Gesture.raycastData.point.x, in_Gesture.raycastData.point.z);
                            if (tileCoords != AxialCoords.zero)
                            {
                                HexTile tile = m_HexGrid.GetHexTile(tileCoords);

                                if (tile != null)
                                {
                                    OnTileSelected(tile, tileCoords);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Completes the level only when that rule is on and the hive still has health, so a hive
        /// brought to zero by the last attacker does not complete.
        /// </summary>
        private void OnAllWavesDefeated()
        {
            try
            {
                if (m_LevelFinishedIfWavesDefeated)
                {
                    if (m_CurrentHealthPoints > 0)
                    {
                        LevelCompleted(true);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnUnitHealed(UnitData in_UnitData)
        {
            try
            {
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Applies an attacker's stolen honey to hive health, schedules failure at zero, infects
        /// the hive for infested bees and always destroys the attacker. Once health is zero,
        /// further attackers are only destroyed.
        /// </summary>
        private void OnAttackerReachedHive(MobileUnit in_Attacker)
        {
            try
            {
                if (m_CurrentHealthPoints > 0)
                {
                    EnemyUnitData enemyData = in_Attacker.unitData as EnemyUnitData;

                    // Health never goes below zero. For example, 5 health and 2 stolen leave 3; 5
                    // health and 7 stolen leave 0.
                    m_CurrentHealthPoints = Mathf.Max(0, m_CurrentHealthPoints - enemyData.stolenHoneyAmount);
                    if (OnHealthPointsChanged != null)
                    {
                        OnHealthPointsChanged(m_CurrentHealthPoints, m_Config.inititialHealthPoints);
                    }
                    
                    if (m_CurrentHealthPoints == 0 && m_LevelLostIfHoneyEmpty)
                    {
                        // Called by name after one second, so renaming LevelFailed breaks this
                        // call; the running check inside stops a second failure.
                        Invoke("LevelFailed", 1.0f);
                    }

                    if (in_Attacker.unitType == UnitManager.UnitType.Enemy_InfestedBee) //if remaining health > 0, the hive is infected
                    {
                        SetInfected(true);
                    }

                    AudioManager.PlaySound( SoundType.Game_HiveHit );


                }
                // Destroyed in every case, including when the hive was already at zero.
                in_Attacker.Destroy();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Subscribed to this class's own completion event and used only for analytics.
        /// </summary>
        private void HandleLevelCompleted()
        {
            try
            {
                UnityAnalyticsIntegration.CustomEvent(UnityAnalyticsIntegration.EVENT_LEVEL_COMPLETED, new Dictionary<string, object>() { { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + currentLevelNumber} });
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Sends two failure events: a general one with level, wave and sub-wave, and a per-level
        /// event whose name ends in "_Level_" plus the number, carrying the wave only.
        /// </summary>
        private void HandleLevelFailed()
        {
            try
            {
                UnityAnalyticsIntegration.CustomEvent(
                    UnityAnalyticsIntegration.EVENT_LEVEL_FAILED,
                    new Dictionary<string, object>() {
        { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + currentLevelNumber},
        { UnityAnalyticsIntegration.PARAMETER_WAVE_INDEX, "Wave_" + m_WaveLogic.currentWaveIndex.ToString() },
        { UnityAnalyticsIntegration.PARAMETER_SUBWAVE_INDEX, "Subwave_" + m_WaveLogic.currentSubWaveIndex.ToString() }
                    });
                UnityAnalyticsIntegration.CustomEvent(
                    UnityAnalyticsIntegration.EVENT_LEVEL_FAILED + "_Level_" + currentLevelNumber.ToString(),
                    new Dictionary<string, object>() {
        { UnityAnalyticsIntegration.PARAMETER_WAVE_INDEX, "Wave_" + m_WaveLogic.currentWaveIndex.ToString() }});
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Raises OnWaveStarted, then reports which share of the placed towers has a bee mounted,
        /// then plays the wave sound.
        /// </summary>
        private void HandleWaveStarted(int in_Wave)
        {
            try
            {
                if (OnWaveStarted != null)
                {
                    OnWaveStarted(in_Wave);
                }

                List<Building> buildings;
                UnitManager.Instance().GetRegisteredBuildings(out buildings);
                int numTowers = 0;
                int activeNumTowers = 0;
                for (int i = 0; i < buildings.Count; i++)
                {
                    if (buildings[i] != null)
                    {
                        var tower = buildings[i] as Tower;
                        if (tower != null)
                        {
                            numTowers++;
                            if (tower.isMounted)
                            {
                                activeNumTowers++;
                            }
                        }
                    }
                }
                // For example, 3 mounted towers out of 4 give 0.75; with no towers the ratio is 0.
                float ratio = numTowers > 0 ? (float)activeNumTowers / (float)numTowers : 0.0f;

                UnityAnalyticsIntegration.CustomEvent(
                    UnityAnalyticsIntegration.EVENT_WAVE_STARTED + "_Level_" + currentLevelNumber,
                    new Dictionary<string, object>() { { UnityAnalyticsIntegration.PARAMETER_ACTIVE_TOWER_RATIO, ratio } });

				AudioManager.PlaySound( SoundType.Game_WaveStarted );
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Starting a wave early turns the remaining wait into HoneyDew, only once the HoneyDew
        /// feature is unlocked.
        /// </summary>
        private void HandleWaveStartedManually(int in_Wave, float in_TimeLeft)
        {
            try
            {
                if (!PersistenceManager.IsFeatureUnlocked(FeatureType.HoneyDew))
                {
                    return;
                }

                // Rounded to a whole amount. For example, 12.4 seconds left at a rate of 2 gives
                // 24.8, rounded to 25.
                float honeyDewToGive = Mathf.Round(in_TimeLeft * GameParams.globalParameters.waveTimeToHoneyDewConversionRate);
                m_ResourceContainer.AddResources(FieldResource.ResourceType.HoneyDew, honeyDewToGive);
                if (OnHoneyDewAdded != null)
                {
                    OnHoneyDewAdded(m_ResourceContainer.GetAvailableResources(FieldResource.ResourceType.HoneyDew));
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// A wave ending after the hive reached zero does not raise the event or raise the
        /// multiplier.
        /// </summary>
        private void HandleWaveCompleted(int in_Wave)
        {
            try
            {
                if (m_CurrentHealthPoints > 0)
                {
                    if (OnWaveCompleted != null)
                    {
                        OnWaveCompleted(in_Wave);
                    }

                    // Each completed wave adds one to the HoneyDew payout multiplier used at level
                    // completion.
                    m_HoneyDewMultiplier++;
                    if (OnHoneyDewMultiplierChanged != null)
                    {
                        OnHoneyDewMultiplierChanged(m_HoneyDewMultiplier);
                    }

					AudioManager.PlaySound( SoundType.Game_WaveDefeated );
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Only the nectar capacity upgrade is applied mid-level; other upgrade types are picked up
        /// when their values are next read.
        /// </summary>
        private void HandlePermanentUpgradeUnlocked(PermanentUpgradeType in_UpgradeType, int in_Level)
        {
            if(in_UpgradeType == PermanentUpgradeType.GlobalNectarCapacity)
            {
                UpdateNectarCapacity();
            }
        }
    }
}
