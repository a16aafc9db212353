/*
 * Defines a debuff on an enemy unit and a factory that maps each effect kind to a subclass and to
 * the unit parameter it changes. Create picks OverTimeEffect or OnOffEffect, sets the FX type,
 * effect kind and parameter, and marks over-time kinds to reset when applied again. Initialise
 * binds the effect to the enemy's data and its MobileUnit. Subclasses set m_EffectValue and call
 * ApplyEffect, which writes that value into the matching field of the unit data. An effect ends by
 * raising OnRequestEffectRemoval so that subscribers can drop it.
 */
namespace DorneBex.BaF.Units
{
    using UnityEngine;
    using System;
    using DorneBex.BaF.SFX;

    [Serializable]
    public class DebuffEffect
    {
        /// <summary>
        /// Values are set explicitly and do not follow declaration order (stun and slow-down over
        /// time are 9 and 10), so anything holding these numbers relies on the numbers, not on the
        /// member positions.
        /// </summary>
        public enum EffectType
        {
            None = 0,
            InstantHealthReduction = 1,
            InstantArmorReduction = 2,
            OverTimeHealthReduction = 3,
            OverTimeArmorReduction = 4,
            OverTimeStun= 9,
            OverTimeSlowDown = 10,
            OnOffSlowDown = 5,
            OnOffDecloak = 6,
            OnOffHealthReduction = 7,
            OnOffArmorReduction = 8,
            OnOffHealRateReduction  = 11,
            OnOffSensibilityIncrease = 12
        }

        /// <summary>
        /// Create sets Reset for the over-time kinds only; every other kind keeps None, and
        /// Cumulate is not set anywhere in this class.
        /// </summary>
        public enum MultipleInstanceBehavior
        {
            None,
            Cumulate,
            Reset
        }

        public enum ParameterType
        {
            None,
            Health,
            Armor,
            MovementSpeed,
            Decloak,
            HealReduction,
            SensibilityIncrease,
            Stun
        }

        #region Delegates

        public delegate void DelegateRequestEffectRemoval(DebuffEffect in_Effect);

        #endregion

        #region Events

        /// <summary>
        /// Raised by RequestRemoval, with the effect itself as the argument.
        /// </summary>
        public event DelegateRequestEffectRemoval OnRequestEffectRemoval;

        #endregion

        #region Attributes

        protected MobileUnit m_Unit;
        protected EnemyUnitData m_UnitData;
        protected ParameterType m_ParameterType;
        protected EffectType m_EffectType;
        protected float m_EffectValue;
        protected MultipleInstanceBehavior m_MultipleInstanceBehavior;
        protected FXManager.FXTypes m_OverTimeFXEffect;

        protected bool m_IsCumulative = true;

        #endregion

        #region Public methods

        /// <summary>
        /// Stores the enemy data and looks up its MobileUnit, which the Stun case needs. The weapon
        /// argument is not read here; InstantEffect reads damage values from it. This version
        /// always returns true, and overrides return false to reject an effect.
        /// </summary>
        public virtual bool Initialise(EnemyUnitData in_EnemyUnitData, Weapon in_WeaponData)
        {
            this.m_UnitData = in_EnemyUnitData;
            m_Unit = in_EnemyUnitData.GetComponent<MobileUnit>();

            return true;
        }

        /// <summary>
        /// Empty hook; subclasses drive their lifetime from it, as InstantEffect does by requesting
        /// removal on its first call.
        /// </summary>
        public virtual void Update()
        {
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns early without unit data. Health and armor drop by m_EffectValue times frame
        /// time, so the value acts as a per-second rate when this runs each frame: 10 at 0.02 s
        /// removes 0.2. The other parameters assign m_EffectValue to a multiplier or flag instead
        /// of adding to it, so applying twice does not stack.
        /// </summary>
        protected virtual void ApplyEffect()
        {
            if (m_UnitData == null)
            {
                return;
            }
            switch (m_ParameterType)
            {
                case ParameterType.Health:
                    m_UnitData.ChangeHealthPoints(-m_EffectValue * Time.deltaTime);
                    break;
                case ParameterType.Armor:
                    m_UnitData.ChangeArmorPoints(-m_EffectValue * Time.deltaTime);
                    break;
                case ParameterType.MovementSpeed:
					// In a boosted level the slow multiplier is m_EffectValue times the configured
					// water boostSlowFactor, not m_EffectValue alone.
					if (Game.Level.Instance ().IsBoosted ()) {
						m_UnitData.movementSpeedMultiplier = m_EffectValue * Config.GameParams.globalParameters.waterParameters.boostSlowFactor;
					} else {
						m_UnitData.movementSpeedMultiplier = m_EffectValue;
					}
                    break;
                case ParameterType.Stun:
                        // Stun is the only case that acts through the MobileUnit found in
                        // Initialise rather than through the unit data.
                        m_Unit.movementController.StopMovement();
                    break;
                case ParameterType.HealReduction:
                    m_UnitData.healRateMultiplier = m_EffectValue;
                    break;
                case ParameterType.Decloak:
                    m_UnitData.forceDecloak = true;
                    break;
                case ParameterType.SensibilityIncrease:
                    m_UnitData.damageFactor = m_EffectValue;
                    break;
            }
        }

        public virtual void Reset()
        {
            return;
        }

        protected virtual void RequestRemoval()
        {
            // The null check lets an effect with no subscribers request removal without an
            // exception.
            if (OnRequestEffectRemoval != null)
            {
                OnRequestEffectRemoval(this);
            }
        }

        #endregion

        #region Properties

        public FXManager.FXTypes overTimeFXType
        {
            get
            {
                return m_OverTimeFXEffect;
            }
            set
            {
                m_OverTimeFXEffect = value;
            }
        }

        public ParameterType affectedParameter
        {
            get
            {
                return this.m_ParameterType;
            }
            set
            {
                this.m_ParameterType = value;
            }
        }

        public EffectType effectType
        {
            get
            {
                return this.m_EffectType;
            }
            set
            {
                this.m_EffectType = value;
            }
        }

        public bool isCumulative
        {
            get
            {
                return m_IsCumulative;
            }
            set
            {
                m_IsCumulative = value;
            }
        }

        public MultipleInstanceBehavior multipleInstanceBehavior
        {
            get
            {
                return this.m_MultipleInstanceBehavior;
            }
            set
            {
                this.m_MultipleInstanceBehavior = value;
            }
        }

        #endregion

        /// <summary>
        /// Returns null for None and for both instant kinds, because the switch has no case for
        /// them. Example: OnOffSlowDown gives an OnOffEffect on MovementSpeed with
        /// multipleInstanceBehavior left at None.
        /// </summary>
        public static DebuffEffect Create(EffectType in_DebuffEffectType, FXManager.FXTypes in_FXType)
        {
            DebuffEffect l_DebuffEffect = null;
            DebuffEffect.ParameterType l_ParameterType = DebuffEffect.ParameterType.None;

            switch (in_DebuffEffectType)
            {
                case EffectType.OverTimeArmorReduction:
                    l_DebuffEffect = new OverTimeEffect();
                    l_ParameterType = ParameterType.Armor;
                    l_DebuffEffect.multipleInstanceBehavior = MultipleInstanceBehavior.Reset;
                    break;

                case EffectType.OverTimeHealthReduction:
                    l_DebuffEffect = new OverTimeEffect();
                    l_ParameterType = ParameterType.Health;
                    l_DebuffEffect.multipleInstanceBehavior = MultipleInstanceBehavior.Reset;
                    break;

                case EffectType.OverTimeSlowDown:
                    l_DebuffEffect = new OverTimeEffect();
                    l_ParameterType = ParameterType.MovementSpeed;
                    l_DebuffEffect.multipleInstanceBehavior = MultipleInstanceBehavior.Reset;
                    break;

                case EffectType.OverTimeStun:
                    l_DebuffEffect = new OverTimeEffect();
                    l_ParameterType = ParameterType.Stun;
                    l_DebuffEffect.multipleInstanceBehavior = MultipleInstanceBehavior.Reset;
                    break;

                case EffectType.OnOffArmorReduction:
                    l_DebuffEffect = new OnOffEffect();
                    l_ParameterType = ParameterType.Armor;
                    break;

                case EffectType.OnOffHealthReduction:
                    l_DebuffEffect = new OnOffEffect();
                    l_ParameterType = ParameterType.Health;
                    break;

                case EffectType.OnOffSlowDown:
                    l_DebuffEffect = new OnOffEffect();
                    l_ParameterType = ParameterType.MovementSpeed;
                    break;

                case EffectType.OnOffDecloak:
                    l_DebuffEffect = new OnOffEffect();
                    l_ParameterType = ParameterType.Decloak;
                    break;

                case EffectType.OnOffHealRateReduction:
                    l_DebuffEffect = new OnOffEffect();
                    l_ParameterType = ParameterType.HealReduction;
                    break;

                case EffectType.OnOffSensibilityIncrease:
                    l_DebuffEffect = new OnOffEffect();
                    l_ParameterType = ParameterType.SensibilityIncrease;
                    break;
            }

            // Setting the shared fields after the switch gives every created effect its FX type,
            // kind and parameter in one place.
            if (l_DebuffEffect != null)
            {
                l_DebuffEffect.overTimeFXType = in_FXType;
                l_DebuffEffect.effectType = in_DebuffEffectType;
                l_DebuffEffect.affectedParameter = l_ParameterType;
            }

            return l_DebuffEffect;
        }
    }
}
