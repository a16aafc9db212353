/*
 * Scene-wide registry and factory for units. One instance claims the static singleton in Awake,
 * spawns units and weapons from prefabs looked up in the unit database through the object pool,
 * and keeps lists of registered mobile units and buildings. RegisterUnit and RegisterBuilding
 * reparent objects under the configured roots, bump a per-type count and raise a static event, and
 * the deregister calls lower the count and raise their own event. Each frame Update calls
 * TriggerUpdate on every registered unit and then every building. Query methods scan the same
 * lists, and static helpers classify tower types against lazily built arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorneBex.Utils;
using DorneBex.BaF.Config;
using DorneBex.Utils.PathFinding;
using DorneBex.BaF.Game;
using DorneBex.Utils.ObjectPooling;
using System.Linq;

namespace DorneBex.BaF.Units
{
    public class UnitManager : MonoBehaviour
    {
        public enum TowerCategory
        {
            SingleTarget,
            AreaOfEffect,
            Support,
            Worker
        }

        public enum SpecialUnityType
        {
            BlackNinjaWasp = 1,
            DungBeetleBall = 2,

            none = 0,
        }

        /// <summary>
        /// Values are explicit and not in declaration order: base towers are 2 to 7 and their
        /// upgrades 16 to 27, interleaved with other units. The tower arrays below therefore list
        /// types by name rather than by numeric range.
        /// </summary>
        public enum UnitType
        {
            Hive = -1,

            // Friendly Units
            WorkerBee = 1,
            FighterBee = 32,
            MGTower = 2,
            MGTower_Upgrade1 = 16,
            MGTower_Upgrade2 = 17,
            HeavyTower = 3,
            HeavyTower_Upgrade1 = 18,
            HeavyTower_Upgrade2 = 19,
            MineThrower = 4,
            MineThrower_Upgrade1 = 20,
            MineThrower_Upgrade2 = 21,
            BombardierBeetle = 5,
            BombardierBeetle_Upgrade1 = 22,
            BombardierBeetle_Upgrade2 = 23,
            WatchTower = 6,
            WatchTower_Upgrade1 = 24,
            WatchTower_Upgrade2 = 25,
            SlowDownTower = 7,
            SlowDownTower_Upgrade1 = 26,
            SlowDownTower_Upgrade2 = 27,

            // Enemy Units
            Enemy_HornetThief = 8,
            Enemy_BeeWolf = 9,
            Enemy_InfestedBee = 10,
            Enemy_Flea = 11,
            Enemy_HornetFighter = 12,
            Enemy_CrabSpider = 13,
            Enemy_RhinoBeetle = 14,
            Enemy_Moth = 15,
            Enemy_HornetQueen = 28,
            Enemy_HornetSoldier = 29,
            Enemy_ZombeeHood = 30,
            Enemy_Hornet_HQ = 31,

            None = 0,
        }

        public enum WeaponType
        {
            StingerStandard = 1,
            StingerFire = 2,
            StingerSlowDown = 3,
            HeavyArrow = 4,
            HeavySpear = 5,
            HeavyArrowDecloak = 17,
            HeavyBallistic = 19,
            GasStandard = 6,
            GasPoison = 7,
            GasFire = 8,
            MineStandard = 9,
            MineMultiUse = 10,
            MineUnderground = 11,
            MineFire = 18,
            SlowDown = 12,
            SlowDownHealReduction = 14,
            Decloak = 13,
            Stun = 15,
            SensibilityIncrease = 16,
            RadiusIncrease = 20,

            //Fighter Bee
            FighterBeePunch = 30,

            None = 0
        }

        // Events
        public delegate void DelegateBuildingDeregistered(Building in_Building);
        public delegate void DelegateBuildingRegistered(Building in_Building);
        public delegate void DelegateUnitDeregistered(MobileUnit in_Unit);
        public delegate void DelegateUnitRegistered(MobileUnit in_Unit);
        /// <summary>
        /// Static, so subscribers hear about registrations on whichever instance is performing
        /// them.
        /// </summary>
        public static event DelegateUnitRegistered OnUnitRegistered;
        public static event DelegateBuildingRegistered OnBuildingRegistered;
        public static event DelegateUnitDeregistered OnUnitDeregistered;
        public static event DelegateBuildingDeregistered OnBuildingDeregistered;

        // Temp data for tower types
        private static UnitType[] s_towerTypes = null;
        private static UnitType[] s_towerUpgradeTypes = null;
        private static UnitType[] s_allTowerTypes = null;

        // Member variables
        [SerializeField]
        private Transform m_BuildingsRoot = null;
        [SerializeField]
        private Transform m_UnitsRoot = null;
        /// <summary>
        /// Kept in registration order; GetUnitOfType and GetUnitsOfType read it from the end.
        /// </summary>
        private List<MobileUnit> m_RegisteredUnits = new List<MobileUnit>();
        private List<Building> m_RegisteredBuildings = new List<Building>();
        /// <summary>
        /// One tally shared by mobile units and buildings. Entries are added on first registration
        /// and removed only by Reset, so a type can remain with a count of 0.
        /// </summary>
        private Dictionary<UnitType, int> m_RegisteredUnitCounts = new Dictionary<UnitType,int>();


        //#####################
        // Singleton Access
        //#####################
        static private UnitManager g_Instance = null;

        /// <summary>
        /// Returns the cached instance, or searches the scene with FindObjectOfType if no Awake has
        /// stored one yet. If none exists it returns null and searches again on the next call.
        /// </summary>
        static public UnitManager Instance()
        {
            if (g_Instance != null)
            {
                return g_Instance;
            }

            g_Instance = FindObjectOfType<UnitManager>();

            return g_Instance;
        }

        /// <summary>
        /// Returns array of base tower types
        /// </summary>
        static public UnitType[] towerTypes
        {
            get
            {
                if (s_towerTypes == null)
                {
                    // Six base towers, in the tower order that towerUpgradeTypes and allTowerTypes
                    // also follow.
                    s_towerTypes = new UnitType[6];
                    s_towerTypes[0] = UnitType.MGTower;
                    s_towerTypes[1] = UnitType.HeavyTower;
                    s_towerTypes[2] = UnitType.BombardierBeetle;
                    s_towerTypes[3] = UnitType.MineThrower;
                    s_towerTypes[4] = UnitType.SlowDownTower;
                    s_towerTypes[5] = UnitType.WatchTower;
                }

                return s_towerTypes;
            }
        }

        /// <summary>
        /// Returns array of tower upgrade types in hardcoded order:
        /// MG
        /// Heavy
        /// Beetle
        /// Mine
        /// SlowDown
        /// Watch
        /// </summary>
        static public UnitType[] towerUpgradeTypes
        {
            get
            {
                if (s_towerUpgradeTypes == null)
                {
                    // Two entries per base tower, Upgrade1 then Upgrade2, so the upgrades of
                    // towerTypes[k] sit at indices 2k and 2k+1.
                    s_towerUpgradeTypes = new UnitType[12];
                    s_towerUpgradeTypes[0] = UnitType.MGTower_Upgrade1;
                    s_towerUpgradeTypes[1] = UnitType.MGTower_Upgrade2;
                    s_towerUpgradeTypes[2] = UnitType.HeavyTower_Upgrade1;
                    s_towerUpgradeTypes[3] = UnitType.HeavyTower_Upgrade2;
                    s_towerUpgradeTypes[4] = UnitType.BombardierBeetle_Upgrade1;
                    s_towerUpgradeTypes[5] = UnitType.BombardierBeetle_Upgrade2;
                    s_towerUpgradeTypes[6] = UnitType.MineThrower_Upgrade1;
                    s_towerUpgradeTypes[7] = UnitType.MineThrower_Upgrade2;
                    s_towerUpgradeTypes[8] = UnitType.SlowDownTower_Upgrade1;
                    s_towerUpgradeTypes[9] = UnitType.SlowDownTower_Upgrade2;
                    s_towerUpgradeTypes[10] = UnitType.WatchTower_Upgrade1;
                    s_towerUpgradeTypes[11] = UnitType.WatchTower_Upgrade2;
                }

                return s_towerUpgradeTypes;
            }
        }

        /// <summary>
        /// Returns all tower types, base tower followed by upgrades.
        /// </summary>
        static public UnitType[] allTowerTypes
        {
            get
            {
                if (s_allTowerTypes == null)
                {
                    // Each base tower sits at index 3k followed by its two upgrades, where index
                    // 3k holds towerTypes[k]; for example, index 9 is MineThrower, towerTypes[3].
                    s_allTowerTypes = new UnitType[18];
                    s_allTowerTypes[0] = UnitType.MGTower;
                    s_allTowerTypes[1] = UnitType.MGTower_Upgrade1;
                    s_allTowerTypes[2] = UnitType.MGTower_Upgrade2;
                    s_allTowerTypes[3] = UnitType.HeavyTower;
                    s_allTowerTypes[4] = UnitType.HeavyTower_Upgrade1;
                    s_allTowerTypes[5] = UnitType.HeavyTower_Upgrade2;
                    s_allTowerTypes[6] = UnitType.BombardierBeetle;
                    s_allTowerTypes[7] = UnitType.BombardierBeetle_Upgrade1;
                    s_allTowerTypes[8] = UnitType.BombardierBeetle_Upgrade2;
                    s_allTowerTypes[9] = UnitType.MineThrower;
                    s_allTowerTypes[10] = UnitType.MineThrower_Upgrade1;
                    s_allTowerTypes[11] = UnitType.MineThrower_Upgrade2;
                    s_allTowerTypes[12] = UnitType.SlowDownTower;
                    s_allTowerTypes[13] = UnitType.SlowDownTower_Upgrade1;
                    s_allTowerTypes[14] = UnitType.SlowDownTower_Upgrade2;
                    s_allTowerTypes[15] = UnitType.WatchTower;
                    s_allTowerTypes[16] = UnitType.WatchTower_Upgrade1;
                    s_allTowerTypes[17] = UnitType.WatchTower_Upgrade2;
                }

                return s_allTowerTypes;
            }
        }


        //###########################
        // C O R E    M E T H O D S
        //###########################
        void Awake()
        {
            // A second UnitManager that wakes while another holds the singleton disables itself.
            // Its Update then never runs, so units are ticked only once per frame.
            if (g_Instance == null || g_Instance == this)
            {
                g_Instance = this;
            }
            else
            {
                this.enabled = false;
            }
        }

        void Update()
        {
            // An index loop, unlike foreach, does not throw if a TriggerUpdate call changes the
            // list. Null checks also catch Unity objects that were destroyed but not deregistered.
            for (int i = 0; i < m_RegisteredUnits.Count; i++)
            {
                if (m_RegisteredUnits[i] != null)
                {
                    m_RegisteredUnits[i].TriggerUpdate();
                }
            }

            for (int i = 0; i < m_RegisteredBuildings.Count; i++)
            {
                if (m_RegisteredBuildings[i] != null)
                {
                    m_RegisteredBuildings[i].TriggerUpdate();
                }
            }
        }

        /// <summary>
        /// Empties both lists and the counts without raising deregistration events or reparenting
        /// any object.
        /// </summary>
        public void Reset()
        {
            m_RegisteredUnits.Clear();
            m_RegisteredBuildings.Clear();
            m_RegisteredUnitCounts.Clear();
        }

        /// <summary>
        /// Returns null when the database has no enemy entry for the type; otherwise spawns that
        /// entry's prefab.
        /// </summary>
        public Unit CreateEnemyUnit(UnitType in_UnitType)
        {
            EnemyUnitAttributeContainer unitData = GameParams.unitDB.GetEnemyUnitData(in_UnitType);
            if (unitData != null)
            {
                return CreateUnit(unitData.prefab);
            }

            return null;
        }

        public Unit CreateFriendlyUnit(UnitType in_UnitType)
        {
            FriendlyUnitAttributeContainer unitData = GameParams.unitDB.GetFriendlyUnitData(in_UnitType);
            if (unitData != null)
            {
                return CreateUnit(unitData.prefab);
            }

            return null;
        }

        /// <summary>
        /// Both typed create methods funnel here, so every prefab-based unit spawn in this class
        /// goes through ObjectPool.Spawn.
        /// </summary>
        public Unit CreateUnit(Unit in_UnitPrefab)
        {
            return ObjectPool.Spawn(in_UnitPrefab);
        }

        /// <summary>
        /// Checks the enemy table first and the friendly table second, the reverse of GetUnitData,
        /// so a type present in both resolves to its enemy prefab here.
        /// </summary>
        public Unit GetUnitPrefab(UnitType in_UnitType)
        {
            EnemyUnitAttributeContainer enemyData= GameParams.unitDB.GetEnemyUnitData(in_UnitType);
            if (enemyData != null)
            {
                return enemyData.prefab;
            }

            FriendlyUnitAttributeContainer friendlyData = GameParams.unitDB.GetFriendlyUnitData(in_UnitType);
            if (friendlyData != null)
            {
                return friendlyData.prefab;
            }

            return null;
        }

        /// <summary>
        /// Returns null when the weapon type has no entry or its entry has no prefab.
        /// </summary>
        public Weapon CreateWeapon(WeaponType in_WeaponType)
        {
            WeaponAttributeContainer unitData = GameParams.unitDB.GetWeaponData(in_WeaponType);
            if (unitData != null && unitData.prefab != null)
            {
                return ObjectPool.Spawn(unitData.prefab);
            }

            return null;
        }

        /// <summary>
        /// Once a friendly entry is found, the enemy table is not consulted even if that entry's
        /// prefab is null. The result is the UnitData on the prefab asset, not on any live unit.
        /// </summary>
        public UnitData GetUnitData(UnitType in_UnitType)
        {
            FriendlyUnitAttributeContainer unitData = GameParams.unitDB.GetFriendlyUnitData(in_UnitType);

            if (unitData != null)
            {
                if (unitData.prefab != null)
                {
                    return unitData.prefab.GetComponent<UnitData>();
                }
            }
            else
            {
                EnemyUnitAttributeContainer enemyData = GameParams.unitDB.GetEnemyUnitData(in_UnitType);
                if (enemyData != null && enemyData.prefab != null)
                {
                    return enemyData.prefab.GetComponent<UnitData>();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first friendly registered unit of any type whose AI state object is an
        /// IdleState. Unlike GetIdleWorkerBees, it checks neither activeSelf nor the isIdle flag.
        /// </summary>
        public MobileUnit GetIdleMobileUnit()
        {
            for(int i = 0; i < m_RegisteredUnits.Count; i++)
            {
                MobileUnit mobileUnit = m_RegisteredUnits[i];
                if (mobileUnit.unitData.isFriendly && mobileUnit.AIController.GetCurrentState() is IdleState)
                {
                    return mobileUnit;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a single unit of type and by default doesn't care if the worker bee skin is marked.
        /// Tower checks each frame to see if marked state changes so no need to keep looping and checking if bee is marked
        /// </summary>
        /// <param name="in_Type">Unit type.</param>
        /// <param name="in_MarkedBee">If set to <c>true</c> in_marked bee.</param>
        public Unit GetUnitOfType(UnitType in_Type, bool in_MarkedBee = false)
        {
            // Mobile units are searched from the most recently registered backwards, then
            // buildings from the oldest forwards. When in_MarkedBee is true, every mobile unit of
            // the requested type met in the scan must carry a WorkerBeeSkinManager.
            for (int i = m_RegisteredUnits.Count - 1; i >= 0; i--)
            {
                if (m_RegisteredUnits[i].unitType == in_Type)
                {
                    if (in_MarkedBee == false || m_RegisteredUnits[i].GetComponent<WorkerBeeSkinManager>().isMarked == true)
                    {
                        return m_RegisteredUnits[i];
                    }
                }
            }

            // Buildings match on type alone, so in_MarkedBee has no effect on them.
            for (int i = 0; i < m_RegisteredBuildings.Count; i++)
            {
                if (m_RegisteredBuildings[i].unitType == in_Type)
                {
                    return m_RegisteredBuildings[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns list of units of types and by default doesn't care if the worker bee skin is marked.
        /// </summary>
        /// <param name="in_Type">Unit type.</param>
        /// <param name="in_MarkedBee">If set to <c>true</c> in_marked bee.</param>
        public List<Unit> GetUnitsOfType(UnitType in_Type, bool in_MarkedBee = false)
        {
            // Same order and filtering as GetUnitOfType, but every match is gathered into a new
            // list, which is empty when nothing matches.
            List<Unit> units = new List<Unit>();

            for (int i = m_RegisteredUnits.Count - 1; i >= 0; i--)
            {
                if (m_RegisteredUnits[i].unitType == in_Type)
                {
                    if (in_MarkedBee == false || m_RegisteredUnits[i].GetComponent<WorkerBeeSkinManager>().isMarked == true)
                    {
                        units.Add(m_RegisteredUnits[i]);
                    }
                }
            }

            for (int i = 0; i < m_RegisteredBuildings.Count; i++)
            {
                if (m_RegisteredBuildings[i].unitType == in_Type)
                {
                    units.Add(m_RegisteredBuildings[i]);
                }
            }

            return units;
        }

        public MobileUnit GetClosestMobileUnit(Vector3 in_WorldPosition)
        {
            // Linear scan over friendly mobile units using full 3D distance. Enemies are ignored,
            // and null is returned when no friendly unit is registered.
            float closestDistance = float.MaxValue;
            Unit unit = null;

            for (int i = 0; i < m_RegisteredUnits.Count; i++)
            {
                MobileUnit mobileUnit = m_RegisteredUnits[i];
                if (mobileUnit.unitData.isFriendly)
                {
                    float dist = Vector3.Distance(mobileUnit.transform.position, in_WorldPosition);
                    if (dist < closestDistance)
                    {
                        closestDistance = dist;
                        unit = mobileUnit;
                    }
                }
            }

            return unit as MobileUnit;
        }

        public int GetIdleWorkerBeeCount()
        {
            return GetIdleWorkerBees().Count;
        }

        /// <summary>
        /// A bee counts only if its GameObject is active, it is friendly, its type is WorkerBee and
        /// its AIController reports isIdle. A new list is built on every call,
        /// GetIdleWorkerBeeCount included.
        /// </summary>
        public List<MobileUnit> GetIdleWorkerBees()
        {
            List<MobileUnit> idleWorkerBees = new List<MobileUnit>();

            for (int i = 0; i < m_RegisteredUnits.Count; i++)
            {
                MobileUnit mobileUnit = m_RegisteredUnits[i];
                if (mobileUnit.gameObject.activeSelf && mobileUnit.unitData.isFriendly && mobileUnit.unitType == UnitType.WorkerBee && mobileUnit.AIController.isIdle)
                {
                    idleWorkerBees.Add(mobileUnit);
                }
            }

            return idleWorkerBees;
        }

        public void RegisterUnit(MobileUnit in_Unit)
        {
            // Repeat registrations are ignored, so the count and OnUnitRegistered happen once per
            // unit until it is deregistered.
            if (m_RegisteredUnits.Contains(in_Unit) == false)
            {
                // Registration reparents the unit under m_UnitsRoot; buildings go under
                // m_BuildingsRoot instead.
                in_Unit.transform.parent = m_UnitsRoot;
                m_RegisteredUnits.Add(in_Unit);
                if (m_RegisteredUnitCounts.ContainsKey(in_Unit.unitType) == false)
                {
                    m_RegisteredUnitCounts.Add(in_Unit.unitType, 0);
                }

                m_RegisteredUnitCounts[in_Unit.unitType]++;

                if (OnUnitRegistered != null)
                {
                    OnUnitRegistered(in_Unit);
                }
            }
        }

        /// <summary>
        /// Registers the building with the unit manager.
        /// </summary>
        /// <param name="in_Building">In_ building.</param>
        public void RegisterBuilding(Building in_Building)
        {
            // Same steps as RegisterUnit, but adds to the building list and parents under
            // m_BuildingsRoot; buildings share the per-type count dictionary with units.
            if (m_RegisteredBuildings.Contains(in_Building) == false)
            {
                in_Building.transform.parent = m_BuildingsRoot;
                m_RegisteredBuildings.Add(in_Building);
                if (m_RegisteredUnitCounts.ContainsKey(in_Building.unitType) == false)
                {
                    m_RegisteredUnitCounts.Add(in_Building.unitType, 0);
                }

                m_RegisteredUnitCounts[in_Building.unitType]++;

                if (OnBuildingRegistered != null)
                {
                    OnBuildingRegistered(in_Building);
                }
            }
        }

        public void DeregisterUnit(MobileUnit in_Unit)
        {
            // Objects that are not registered are ignored and raise no event.
            if (m_RegisteredUnits.Contains(in_Unit) == true)
            {
                m_RegisteredUnits.Remove(in_Unit);
                if (m_RegisteredUnitCounts.ContainsKey(in_Unit.unitType) == true)
                {
                    // The count is clamped so it never goes below zero.
                    m_RegisteredUnitCounts[in_Unit.unitType] = Mathf.Max(0, m_RegisteredUnitCounts[in_Unit.unitType] - 1);
                }

                if (OnUnitDeregistered != null)
                {
                    OnUnitDeregistered(in_Unit);
                }
            }
        }

        public void DeregisterBuilding(Building in_Building)
        {
            if (m_RegisteredBuildings.Contains(in_Building) == true)
            {
                m_RegisteredBuildings.Remove(in_Building);
                if (m_RegisteredUnitCounts.ContainsKey(in_Building.unitType) == true)
                {
                    m_RegisteredUnitCounts[in_Building.unitType] = Mathf.Max(0, m_RegisteredUnitCounts[in_Building.unitType] - 1);
                }

                if (OnBuildingDeregistered != null)
                {
                    OnBuildingDeregistered(in_Building);
                }
            }
        }

        /// <summary>
        /// Types never registered, or cleared by Reset, return 0 instead of throwing on the missing
        /// key.
        /// </summary>
        public int GetRegisteredUnitCount(UnitType in_UnitType)
        {
            if (m_RegisteredUnitCounts.ContainsKey(in_UnitType))
            {
                return m_RegisteredUnitCounts[in_UnitType];
            }

            return 0;
        }

        public static bool IsTowerUpgrade(UnitType in_UnitType)
        {
            // Linear LINQ search over the cached twelve-entry upgrade array.
            return towerUpgradeTypes.Any(s => s.Equals(in_UnitType));
        }

        public static bool IsBaseTower(UnitType in_UnitType)
        {
            return towerTypes.Any(s => s.Equals(in_UnitType));
        }

        /// <summary>
        /// True only for WorkerBee and the eighteen tower types; FighterBee, Hive and every enemy
        /// type return false.
        /// </summary>
        public static bool IsFriendlyUnitType(UnitType in_UnitType)
        {
            return in_UnitType == UnitType.WorkerBee || IsTowerUpgrade(in_UnitType) || IsBaseTower(in_UnitType);
        }

        /// <summary>
        /// Sums nectar only, over registered objects whose runtime type is WorkerBee. Each adds
        /// sustenanceCost × in_TimeSpan, so three bees costing 0.5 over 2 seconds add 3.0. Each
        /// such bee's UnitData must be a FriendlyUnitData.
        /// </summary>
        public ResourcePackage GetUnitSustenanceCost(float in_TimeSpan)
        {
            ResourcePackage resourcePackage = new ResourcePackage();

            for (int i = 0; i < m_RegisteredUnits.Count; i++)
            {
                WorkerBee workerBee = m_RegisteredUnits[i] as WorkerBee;
                if (workerBee != null)
                {
                    UnitData unitData = workerBee.GetComponent<UnitData>();
                    float unitSusCost = (unitData as FriendlyUnitData).sustenanceCost;
                    resourcePackage.nectar += unitSusCost * in_TimeSpan;
                }
            }

            return resourcePackage;
        }

        /// <summary>
        /// Fills out_List with a fresh copy of the registered buildings, so callers can change it
        /// without altering the registry.
        /// </summary>
        public void GetRegisteredBuildings(out List<Building> out_List)
        {
            out_List = new List<Building>();

            for (int i = 0; i < m_RegisteredBuildings.Count; i++)
            {
                out_List.Add(m_RegisteredBuildings[i]);
            }
        }
    }
}
