/*
 * Drives the on-screen side of an enemy unit from events raised by its EnemyUnitData and its
 * movement controller. OnEnabled subscribes each handler, removing it first so repeated enables
 * never register it twice. OnDisabled unsubscribes them and returns the heal and debuff particle
 * instances to FXManager. Healing plays a lazily created particle system whose emission follows
 * the heal multiplier, and each debuff with an over-time FX gets its own instance parented to the
 * unit. A fatal health change can drop a HoneyDew pickup, and arrival at the movement target is
 * re-raised with this unit attached.
 */
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.SFX;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
    public class EnemyMobileUnit : MobileUnit
    {
        /// <summary>
        /// Signature of OnArrivedAtTarget; it passes the arriving unit so a single listener can
        /// handle many enemies.
        /// </summary>
        public delegate void DelegateArrivedAtTarget(EnemyMobileUnit in_EnemyUnit);

        [SerializeField]
        private Transform m_WeaponTarget;

        /// <summary>
        /// Heal particle system, created on the first heal and parented to this unit; it is reused
        /// for later heals rather than created again.
        /// </summary>
        private ParticleSystem m_HealFX;
        /// <summary>
        /// Emission rate of the fresh heal FX, kept as the base so that scaling by the multiplier
        /// on each heal does not compound.
        /// </summary>
        private float m_HealFXEmissionRate;
        /// <summary>
        /// One FX instance per active debuff effect, so removal can find and return the right one;
        /// adding the same effect twice makes Dictionary.Add throw, and the handler's catch passes
        /// that on to ExceptionHandler.
        /// </summary>
        private Dictionary<DebuffEffect, GameObject> m_EffectFXs = new Dictionary<DebuffEffect, GameObject>();
        public event DelegateArrivedAtTarget OnArrivedAtTarget;

        protected override void OnEnabled()
        {
            // The pickup handler is removed first and re-added only while HoneyDew is unlocked, so
            // an enable after locking leaves it unsubscribed.
            m_UnitData.OnHealthPointsChanged -= OnHealthPointsChangedForPickUp;
            if (Persistence.PersistenceManager.IsFeatureUnlocked(UI.FeatureType.HoneyDew))
            {
                m_UnitData.OnHealthPointsChanged += OnHealthPointsChangedForPickUp;
            }
            base.OnEnabled();

            (m_UnitData as EnemyUnitData).OnUnitHealed -= OnUnitHealed;
            (m_UnitData as EnemyUnitData).OnUnitHealed += OnUnitHealed;
            (m_UnitData as EnemyUnitData).OnFullHealed -= OnUnitFullHealed;
            (m_UnitData as EnemyUnitData).OnFullHealed += OnUnitFullHealed;
            (m_UnitData as EnemyUnitData).OnDebuffEffectAdded -= OnDebuffEffectAdded;
            (m_UnitData as EnemyUnitData).OnDebuffEffectAdded += OnDebuffEffectAdded;
            (m_UnitData as EnemyUnitData).OnDebuffEffectRemoved -= OnDebuffEffectRemoved;
            (m_UnitData as EnemyUnitData).OnDebuffEffectRemoved += OnDebuffEffectRemoved;

            m_MovementController.OnArrivedAtTarget -= HandleOnArrivedAtTarget;
            m_MovementController.OnArrivedAtTarget += HandleOnArrivedAtTarget;

            // Drops any entries left in the map without destroying them; OnDisabled already
            // returns and clears the entries of the previous activation.
            m_EffectFXs.Clear();
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();

            (m_UnitData as EnemyUnitData).OnUnitHealed -= OnUnitHealed;
            (m_UnitData as EnemyUnitData).OnFullHealed -= OnUnitFullHealed;
            (m_UnitData as EnemyUnitData).OnDebuffEffectAdded -= OnDebuffEffectAdded;
            (m_UnitData as EnemyUnitData).OnDebuffEffectRemoved -= OnDebuffEffectRemoved;
            m_MovementController.OnArrivedAtTarget -= HandleOnArrivedAtTarget;
            m_UnitData.OnHealthPointsChanged -= OnHealthPointsChangedForPickUp;

            // Returns the heal FX and every debuff FX to FXManager so that none stays parented to
            // a disabled unit.
            if (m_HealFX != null)
            {
                FXManager.DestroyFXInstance(m_HealFX.gameObject);
            }
            foreach (KeyValuePair<DebuffEffect, GameObject> pair in m_EffectFXs)
            {
                FXManager.DestroyFXInstance(pair.Value);
            }
            m_EffectFXs.Clear();
        }

        /// <summary>
        /// Returns each tracked debuff FX instance before the base teardown runs.
        /// </summary>
        public override void Destroy()
        {
            foreach (KeyValuePair<DebuffEffect, GameObject> pair in m_EffectFXs)
            {
                FXManager.DestroyFXInstance(pair.Value);
            }
            base.Destroy();
        }

        /// <summary>
        /// Runs on every heal step, which can be once per frame. The emission rate is the stored
        /// base times healRateMultiplier, so a base of 10 with a multiplier of 0.5 gives 5. Play is
        /// called only when the system is stopped, so the calls from each frame do not restart it.
        /// </summary>
        public void OnUnitHealed(UnitData in_UnitData)
        {
            try
            {
                if (m_HealFX == null)
                {
                    m_HealFX = FXManager.GetFXInstance(FXManager.FXTypes.Heal, default(Vector3), default(Quaternion)).GetComponent<ParticleSystem>();
                    m_HealFX.transform.parent = transform;
                    m_HealFX.transform.localPosition = Vector3.zero;
                    m_HealFXEmissionRate = m_HealFX.emissionRate;
                }

                m_HealFX.emissionRate = m_HealFXEmissionRate * (m_UnitData as EnemyUnitData).healRateMultiplier;

                if (!m_HealFX.isPlaying)
                {
                    m_HealFX.Play();
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Raised once health reaches its maximum; Stop ends emission and Clear removes live
        /// particles so the glow vanishes at once.
        /// </summary>
        public void OnUnitFullHealed()
        {
            try
            {
                if (m_HealFX.isPlaying)
                {
                    m_HealFX.Stop();
                    m_HealFX.Clear();
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Reacts to any health change but drops a pickup only when the new value is 0 or less,
        /// HoneyDew is still unlocked and a roll against honeyDewDropChance succeeds. The pickup
        /// spawns at the unit's position holding honeyDewDropAmount.
        /// </summary>
        protected void OnHealthPointsChangedForPickUp(float in_NewValue)
        {
            try
            {
                if (in_NewValue <= 0 && Persistence.PersistenceManager.IsFeatureUnlocked(UI.FeatureType.HoneyDew) && RandomUtils.RandomEvent((m_UnitData as EnemyUnitData).honeyDewDropChance))
                {
                    var instance = Level.Instance().CreateResourcePickup();
                    instance.Initialise(transform.position, FieldResource.ResourceType.HoneyDew, (m_UnitData as EnemyUnitData).honeyDewDropAmount);
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Effects whose overTimeFXType is None get no instance and no map entry; otherwise the
        /// instance is centred on the unit so it follows the unit as it moves.
        /// </summary>
        private void OnDebuffEffectAdded(DebuffEffect in_Effect)
        {
            try
            {
                if (in_Effect.overTimeFXType != FXManager.FXTypes.None)
                {
                    var instance = FXManager.GetFXInstance(in_Effect.overTimeFXType, default(Vector3), default(Quaternion));
                    if (instance != null)
                    {
                        instance.transform.SetParent(transform);
                        instance.transform.localPosition = Vector3.zero;
                        m_EffectFXs.Add(in_Effect, instance);
                    }
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnDebuffEffectRemoved(DebuffEffect in_Effect)
        {
            try
            {
                // Effects without an FX have no entry, so this check avoids a
                // KeyNotFoundException.
                if (m_EffectFXs.ContainsKey(in_Effect))
                {
                    FXManager.DestroyFXInstance(m_EffectFXs[in_Effect]);
                    m_EffectFXs.Remove(in_Effect);
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Turns the controller's parameterless arrival event into one that carries this unit.
        /// </summary>
        private void HandleOnArrivedAtTarget()
        {
            try
            {
                if (OnArrivedAtTarget != null)
                {
                    OnArrivedAtTarget(this);
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
        #region Properties

        /// <summary>
        /// Read on each access, so it follows the target transform as it moves.
        /// </summary>
        public Vector3 weaponTarget
        {
            get { return m_WeaponTarget.position; }
        }

        /// <summary>
        /// The getter always converts the current world position, so it tracks movement and ignores
        /// m_Coords. The setter stores the coordinates and snaps the unit to that hex's world
        /// position.
        /// </summary>
        public override AxialCoords coords
        {
            get
            {
                return Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(transform.position);
            }

            set
            {
                Level level = Level.Instance();
                if (level == null)
                {
                    // Falls back to a scene search when the Level singleton returns null.
                    level = FindObjectOfType<Level>();
                }
                   
                m_Coords = value;
                transform.position = level.GetHexGrid().ConvertAxialCoordsToWorldCoords(m_Coords);
            }
        }
        #endregion Properties
    }
}
