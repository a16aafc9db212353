/*
 * Base component shared by all units. Awake caches the AI controller, unit data and renderer root;
 * OnEnable resets range tracking, looks up the level and hex grid, creates a health bar, runs the
 * subclass hook and then subscribes to health and pool spawn/despawn events. Trigger colliders
 * keep a set and a matching list of relevant units in range, and drop entries when those units
 * leave or are destroyed. Health at or below zero spawns a death effect and calls Destroy, which
 * notifies listeners before returning the object to the pool. OnUpdate, reached through
 * TriggerUpdate, keeps the axial coords in step with the world position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;

/** @class Unit
 * @brief This class is the base class for all the units in the game.
 *
 * The primary objective of the class is to act as an interface for the units,
 * so that the type of unit does not need to be known explicitly.
 */
namespace DorneBex.BaF.Units
{
    /// <summary>
    /// Awake reads UnitData with GetComponent, and OnEnable subscribes to its health event, so that
    /// component must be present.
    /// </summary>
    [RequireComponent(typeof(UnitData))]
    [RequireComponent(typeof(ResourceContainer))]
    public class Unit : MonoBehaviour
    {
        public delegate void DelegateUnitDestroyed(Unit in_Unit);
        public delegate void DelegateUnitEnterRange(MobileUnit in_Unit);
        public delegate void DelegateUnitExitRange(MobileUnit in_Unit);
        public delegate void DelegateUnitUpgrade(Unit in_Unit, Unit in_NewUnit);
        public delegate void DelegateUnitSold(Unit in_Unit);

        /// An event where all the subscribed objects are notified of the unit's destruction
        public event DelegateUnitDestroyed OnUnitDestroyed;
        /// An event where all the subscribed objects are notified of the unit's movement
        /// candidates going out of range.
        public event DelegateUnitExitRange OnUnitExitRange;
        /// An event where all the subscribed objects are notified of the unit's movement
        /// candidates getting into range.
        public event DelegateUnitEnterRange OnUnitEnterRange;
        /// An event where all the subscribed objects are notified when an upgrade takes
        /// place.
        public event DelegateUnitUpgrade OnUnitUpgrade;
        /// An event where all the subscribed objects are notified when a destroysale
        /// takes place.
        public event DelegateUnitSold OnUnitSold;        
 
        [SerializeField] protected UnitManager.UnitType m_UnitType;
        [SerializeField] protected Transform m_DeathEffectPrefab;
        [SerializeField] protected HealthBarController m_HealthBarPrefab;
        [SerializeField] protected Transform m_HealthBarAnchor;

        protected UnitData m_UnitData;
        protected IUnitAIController m_AIController;
        protected HealthBarController m_HealthBar;
  
        /// <summary>
        /// The set answers membership checks and the list keeps an ordered copy for
        /// GetUnitsInRange; every add and remove must touch both.
        /// </summary>
        private HashSet<Unit> m_UnitsInRange;
        protected Level m_Level;
        protected HexGrid m_HexGrid;

        protected Transform m_RendererRoot;

        protected AxialCoords m_Coords = new AxialCoords();

        protected Vector3 m_PreviousPosition = Vector3.zero;

        private List<Unit> m_UnitsInRangeList = new List<Unit>();

        /// <summary>
        /// A missing "Renderer" child only logs an error and leaves m_RendererRoot null. OnAwake
        /// runs last so subclasses see the cached references.
        /// </summary>
        private void Awake()
        {
            m_AIController = GetComponentInChildren<UnitAIController>();
            m_UnitData = GetComponent<UnitData>();
            m_UnitsInRange = new HashSet<Unit>();

            m_RendererRoot = transform.FindChild("Renderer");
            if (m_RendererRoot == null)
            {
                Debug.LogError("Renderer root not found: " + gameObject.name);
            }
            
            OnAwake();
        }

        private void Start()
        {
            OnStart();
        }

        /// <summary>
        /// Range tracking is cleared on every enable because pooled objects are re-enabled after
        /// despawning. If no Level exists, m_HexGrid keeps whatever value it had. Each subscription
        /// removes the handler before adding it, so repeated enables never register it twice.
        /// </summary>
        private void OnEnable()
        {
            m_UnitsInRange.Clear();
            m_UnitsInRangeList.Clear();
 
            m_Level = Level.Instance();
            if (m_Level != null)
            {
                m_HexGrid = m_Level.GetHexGrid();
            }

            if (m_HealthBarPrefab != null && GUIManager.Instance() != null)
            {
                m_HealthBar = GUIManager.Instance().CreateHealthBar(this, m_HealthBarPrefab);
                m_HealthBar.anchor = m_HealthBarAnchor;
            }

            OnEnabled();

            m_UnitData.OnHealthPointsChanged -= OnHealthPointsChanged;
            m_UnitData.OnHealthPointsChanged += OnHealthPointsChanged;

            // Registering for when a pooled object is spawned or despawned.
            GetComponent<PooledObject>().OnSpawned -= OnSpawned;
            GetComponent<PooledObject>().OnSpawned += OnSpawned;

            GetComponent<PooledObject>().OnDespawned -= OnDespawned;
            GetComponent<PooledObject>().OnDespawned += OnDespawned;
        }

        /// <summary>
        /// Unsubscribes from health changes before the subclass hook runs, so a disabled unit
        /// cannot trigger its own death handling.
        /// </summary>
        private void OnDisable()
        {
            m_UnitData.OnHealthPointsChanged -= OnHealthPointsChanged;

            if (m_HealthBar != null)
            {
                ObjectPool.Despawn(m_HealthBar.gameObject);
            }
            
            transform.position = new Vector3(0.0f, -10.0f, 0.0f);

            OnDisabled();
        }

        private void OnDestroy()
        {
            OnDestroyed();
        }

        /// <summary>
        /// A unit is added only once and only if IsUnitRelevant accepts it. Subscribing to its
        /// destruction removes it even when no trigger exit ever arrives. OnUnitEnterRange fires
        /// only for MobileUnit entries, while UnitEnteredRange is called for any relevant unit.
        /// </summary>
        private void OnTriggerEnter(Collider in_Collider)
        {
            Unit unit = in_Collider.gameObject.GetComponent<Unit>();

            if (unit != null && !m_UnitsInRange.Contains(unit))
            {
                if (IsUnitRelevant(unit) == true)
                {
                    m_UnitsInRange.Add(unit);
                    m_UnitsInRangeList.Add(unit);
                    
                    unit.OnUnitDestroyed -= OnOtherUnitDestroyed;
                    unit.OnUnitDestroyed += OnOtherUnitDestroyed;

                    if (OnUnitEnterRange != null)
                    {
                        if (unit is MobileUnit)
                        {
                            OnUnitEnterRange((unit as MobileUnit));
                        }
                    }
                    
                    UnitEnteredRange(unit);
                }
            }
        }

        private void OnTriggerExit(Collider in_Collider)
        {
            Unit unit = in_Collider.gameObject.GetComponent<Unit>();

            if (unit != null && m_UnitsInRange.Contains(unit))
            {
                // The exit event fires before removal, so handlers still find the unit in range.
                if (OnUnitExitRange != null)
                {
                    if (unit is MobileUnit)
                    {
                        OnUnitExitRange((unit as MobileUnit));
                    }
                }

                m_UnitsInRange.Remove(unit);
                m_UnitsInRangeList.Remove(unit);

                unit.OnUnitDestroyed -= OnOtherUnitDestroyed;

                UnitExitedRange(unit);
            }
        }

        public void TriggerUpdate()
        {
            OnUpdate();
        }
        
        /// <summary>
        /// Friendly units ignore damage. For an enemy, 5 damage becomes ChangeHealthPoints(-5).
        /// </summary>
        public void TakeDamage(float in_Damage)
        {
            if(!m_UnitData.isFriendly)
                (m_UnitData as EnemyUnitData).ChangeHealthPoints(-in_Damage);
        }

        /// <summary>
        /// Only enemies can be killed; subtracting maxHealthPoints takes any health at or below the
        /// maximum to zero or less.
        /// </summary>
        public void Kill()
        {
            if (!m_UnitData.isFriendly)
            {
                EnemyUnitData enemyData = m_UnitData as EnemyUnitData;
                enemyData.armor = 0f;
                enemyData.ChangeHealthPoints(-enemyData.maxHealthPoints);
            }
        }

        // Empty implementations for all virtual methods
        protected virtual void OnEnabled() { }

        protected virtual void OnDisabled() { }

        /// <summary>
        /// Converts only when the position changed since the last check. The stored position is
        /// updated even when m_HexGrid is null, so that position is not converted later.
        /// </summary>
        protected virtual void OnUpdate()
        {

            if (m_PreviousPosition != transform.position)
            {
                if (m_HexGrid != null)
                {
                    m_HexGrid.ConvertWorldCoordsToAxialCoords(transform.position, ref m_Coords);
                }

                m_PreviousPosition = transform.position;
            }
        }
 
        protected virtual void OnStart() { }

        protected virtual void OnAwake() { }

        protected virtual void OnDestroyed() { }
        
        /// <summary>
        /// By default a unit only tracks units of the opposite side: friendly units see enemies and
        /// enemies see friendly units.
        /// </summary>
        protected virtual bool IsUnitRelevant(Unit in_Unit)
        {
            if (in_Unit.unitData.isFriendly == m_UnitData.isFriendly)
            {
                return false;
            }

            return true;
        }
        
        protected virtual void UnitEnteredRange(Unit in_Unit) { }
        protected virtual void UnitExitedRange(Unit in_Unit) { }

        /// <summary>
        /// Returns the internal list itself, so callers see later changes, and editing it would put
        /// it out of step with the set.
        /// </summary>
        public List<Unit> GetUnitsInRange()
        {
            return m_UnitsInRangeList;
        }

        public bool IsUnitInRange(Unit in_Unit)
        {
            return m_UnitsInRange.Contains(in_Unit);
        }

        public bool AreUnitsInRange()
        {
            return (m_UnitsInRange.Count > 0);
        }
        
        /// <summary>
        /// Listeners are notified before despawning, so other units' OnOtherUnitDestroyed removes
        /// this unit from their ranges while it is still valid.
        /// </summary>
        public virtual void Destroy()
        {
            if (OnUnitDestroyed != null)
            {
                OnUnitDestroyed(this);
            }

            ObjectPool.Despawn(this.gameObject);
        }

        protected virtual void OnSpawned() { }

        protected virtual void OnDespawned() { }
         
        /// <summary>
        /// Unsubscribes first so further health changes during destruction do not repeat the death
        /// effect or Destroy. The effect is spawned with no parent and then moved to the unit's
        /// position.
        /// </summary>
        protected virtual void OnHealthPointsChanged(float in_NewValue)
        {
            try
            {
                if( in_NewValue<=0.0f )
                {
                    // Deregister for health point changed while the object is being destroyed.
                    m_UnitData.OnHealthPointsChanged -= OnHealthPointsChanged;

                    // Spawn in death effect.
                    if (m_DeathEffectPrefab != null)
                    {
                        Transform deathEffect = ObjectPool.Spawn(m_DeathEffectPrefab.gameObject, null, Vector3.zero, Quaternion.identity).transform;
                        deathEffect.position = transform.position;
                    }

                    // Destroy the unit.
                    Destroy();
                }
            }
            catch (Exception arg)
            {
                ExceptionHandler.HandleException(arg);
            }
        }
        
        /// <summary>
        /// Runs for units that were destroyed while in range; the Contains check makes a second
        /// notification harmless.
        /// </summary>
        private void OnOtherUnitDestroyed(Unit in_Unit)
        {
            try
            {
                if (m_UnitsInRange.Contains(in_Unit))
                {
                    // Removing from the hash set and the list
                    m_UnitsInRange.Remove(in_Unit);
                    m_UnitsInRangeList.Remove(in_Unit);
                }
            }
            catch (Exception arg)
            {
                ExceptionHandler.HandleException(arg);
            }
        }

        /// <summary>
        /// Only raises the upgrade event; replacing the unit is left to the caller.
        /// </summary>
        public void InformUpgrade(Unit in_NewUnit)
        {
            if (OnUnitUpgrade != null)
            {
                OnUnitUpgrade(this, in_NewUnit);
            }
        }

        public void InformSell()
        {
            if (OnUnitSold != null)
            {
                OnUnitSold(this);
            }
        }

        public UnitManager.UnitType unitType
        {
            get { return m_UnitType; }
        }

        public IUnitAIController AIController
        {
            get { return m_AIController; }
        }

        public UnitData unitData
        {
            get { return m_UnitData; }
        }

        /// <summary>
        /// Falls back to FindObjectOfType when Level.Instance() returns null. Tower overrides this
        /// setter to also flag the cell as blocked.
        /// </summary>
        public virtual AxialCoords coords
        {
            set
            {
                Level level = Level.Instance();
                if (level == null)
                {
                    level = FindObjectOfType<Level>();
                }

                m_Coords = value;
                transform.position = level.GetHexGrid().ConvertAxialCoordsToWorldCoords(m_Coords);
            }
            get { return m_Coords; }
        }

        /// <summary>
        /// in_HexGrid is not used; the assignment goes through the virtual coords setter, so
        /// subclass overrides still apply.
        /// </summary>
        public void SetCoords(AxialCoords in_Coords, HexGrid in_HexGrid)
        {
            coords = in_Coords;
        }
    }
}
