/*
 * Keeps the combat state of one enemy: armor, healing, cloaking, damage scaling, honey values and
 * the list of active debuff effects. Every frame Update ticks each debuff and, when healRate is
 * positive, heals one step, raising events that EnemyMobileUnit turns into particles. Damage is
 * scaled by damageFactor and goes to armor while any armor remains, and only then to health.
 * Debuffs are created from a weapon's attributes and later leave through OnRequestEffectRemoval,
 * which announces the removal. OnDisable removes every effect and resets the multipliers, the
 * cloak state and the damage accumulator.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.SFX;
using DorneBex.Utils;



namespace DorneBex.BaF.Units
{
    public class EnemyUnitData : UnitData
    {
        [SerializeField]
        private float m_CurrentArmor;

        [SerializeField]
        private float m_MaxArmor;

        [SerializeField]
        private bool m_IsHealable;

        [SerializeField]
        private float m_HealRate;

        [SerializeField]
        private bool m_IsCloakable;

        [SerializeField]
        private bool m_IsCurrentlyCloaked;

        /// <summary>
        /// Defaults that Initialise overwrites with values from the enemy attribute container.
        /// </summary>
        [SerializeField]
        private int m_StolenHoneyAmount = 1;

        [SerializeField]
        private float m_HoneyDewDropChance;

        /// <summary>
        /// Multiplies negative health changes only, so healing is unaffected.
        /// </summary>
        [SerializeField]
        private float m_DamageFactor = 1f;

        [SerializeField]
        private float m_HoneyDewDropAmount = 1f;

        /// <summary>
        /// When set, the movementSpeedMultiplier setter ignores every write.
        /// </summary>
        [SerializeField]
        private bool m_IsEnemyBuilding;

        /// <summary>
        /// Runtime multipliers that debuffs change; OnDisable puts both back to 1.
        /// </summary>
        private float m_CurrentMovementSpeedMultiplier = 1f;

        private float m_CurrenHealRateMultiplier = 1f;

        private List<DebuffEffect> m_ActiveDebuffEffects = new List<DebuffEffect>();

        /// <summary>
        /// Health damage summed since the last blood burst; ChangeHealthPoints resets it once it
        /// reaches 2.
        /// </summary>
        private float m_AccumulatedDamage;

        /// <summary>
        /// While true, the isCurrentlyCloaked setter refuses to cloak.
        /// </summary>
        private bool m_ForceDecloak;

        public delegate void DelegateArmorChanged(float in_NewValue);
        public delegate void DelegateUnitHealed(UnitData in_UnitData);
        public delegate void DelegateFullyHealed();
        public delegate void DelegateDebuffEffectAdded(DebuffEffect in_Effect);
        public delegate void DelegateDebuffEffectRemoved(DebuffEffect in_Effect);

        /// <summary>
        /// OnArmorChanged is raised by the armor setter only when the clamped value actually
        /// changes, and always by SetStrengh.
        /// </summary>
        public event DelegateArmorChanged OnArmorChanged;
        public event DelegateUnitHealed OnUnitHealed;
        public event DelegateFullyHealed OnFullHealed;
        public event DelegateDebuffEffectAdded OnDebuffEffectAdded;
        public event DelegateDebuffEffectRemoved OnDebuffEffectRemoved;

        #region Unity Methods

        /// <summary>
        /// Effects are ticked before healing. HealOneStep itself does nothing while health is
        /// already at its maximum.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < m_ActiveDebuffEffects.Count; i++)
            {
                m_ActiveDebuffEffects[i].Update();
            }

            if (healRate > 0f)
            {
                HealOneStep();
            }
        }

        /// <summary>
        /// Iterates a copy because OnRequestEffectRemoval removes from m_ActiveDebuffEffects; each
        /// removal raises OnDebuffEffectRemoved so listeners can release that effect's FX.
        /// </summary>
        private void OnDisable()
        {
            var effectsCopy = new DebuffEffect[m_ActiveDebuffEffects.Count];
            m_ActiveDebuffEffects.CopyTo(effectsCopy);
            for (int i = 0; i < effectsCopy.Length; i++)
            {
                if (effectsCopy[i] != null)
                {
                    OnRequestEffectRemoval(effectsCopy[i]);
                }
			}
            m_ActiveDebuffEffects.Clear();
			// Cleared before re-cloaking, because the isCurrentlyCloaked setter would otherwise
			// force the unit back to uncloaked.
			forceDecloak = false;
            if (isCloakable)
            {
                isCurrentlyCloaked = true;
            }
            // Goes through the setter, which also passes 1 to MobileUnit.SlowDown unless this is
            // an enemy building.
            movementSpeedMultiplier = 1f;
            healRateMultiplier = 1f;
            damageFactor = 1f;

            m_AccumulatedDamage = 0f;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds one DebuffEffect per attribute entry and skips any that Create returns as null.
        /// With Reset behaviour, any active effects of the same type are reset and re-initialised
        /// with this weapon, and the new effect is dropped; for example, two active effects of that
        /// type are both refreshed and nothing is added. Otherwise the effect is subscribed, added
        /// and announced, and it is returned only if Initialise succeeds.
        /// </summary>
        public List<DebuffEffect> AddDebuffEffects(Weapon in_WeaponData)
        {
            List<DebuffEffect> newEffects = new List<DebuffEffect>();
			WeaponAttributeContainer attributes = in_WeaponData.attributes;
            if (attributes.effects != null)
            {
                for (int i = 0; i < attributes.effects.Count; i++)
                {
                    DebuffEffect effect = DebuffEffect.Create(attributes.effects[i], attributes.OverTimeFXEffect);
                    if (effect != null)
                    {
                        bool addEffect = true;
                        if (effect.multipleInstanceBehavior == DebuffEffect.MultipleInstanceBehavior.Reset)
                        {
                            DebuffEffect[] duplicates = m_ActiveDebuffEffects.Where(e => e.effectType == effect.effectType).ToArray();
                            if (duplicates != null && duplicates.Length > 0)
                            {
                                addEffect = false;
                                for (int j = 0; j < duplicates.Length; j++)
                                {
                                    duplicates[j].Reset();
                                    duplicates[j].Initialise(this, in_WeaponData);
                                }
                            }
                        }
                        if (addEffect)
                        {
                            // Removes before adding so the removal handler is never registered
                            // twice for one effect.
                            effect.OnRequestEffectRemoval -= OnRequestEffectRemoval;
                            effect.OnRequestEffectRemoval += OnRequestEffectRemoval;
                            m_ActiveDebuffEffects.Add(effect);
                            // Listeners hear of the effect before Initialise runs; an effect whose
                            // Initialise returns false stays active but is left out of the
                            // returned list.
                            if (OnDebuffEffectAdded != null)
                            {
                                OnDebuffEffectAdded(effect);
                            }
                            if (effect.Initialise(this, in_WeaponData))
                            {
                                newEffects.Add(effect);
                            }
                        }
                    }
                }
            }
            return newEffects;
        }

        /// <summary>
        /// Effects that are null or no longer active are skipped; the others are stopped and then
        /// removed like self-requested removals.
        /// </summary>
        public void RemoveOnOffEffects(List<OnOffEffect> in_Effects)
        {
            for (int i = 0; i < in_Effects.Count; i++)
            {
                OnOffEffect effect = in_Effects[i];
                if (effect != null && m_ActiveDebuffEffects.Contains(effect))
                {
                    effect.Stop();
                    OnRequestEffectRemoval(effect);
                }
            }
        }

        /// <summary>
        /// Applies extra strengths from the attribute container. Armor sets current and max armor
        /// and announces it, Heal sets the heal rate, and HealArmor does both. Any other value
        /// changes nothing.
        /// </summary>
        public void SetStrengh(Level.Strengh in_Strengh)
        {
            EnemyUnitAttributeContainer enemyData = m_AttributeContainer as EnemyUnitAttributeContainer;
            switch (in_Strengh)
            {
                case Level.Strengh.Armor:
                    // Writes the field directly rather than going through the armor setter, hence
                    // the explicit event below.
                    m_CurrentArmor = m_MaxArmor = enemyData.armor;
                    if (OnArmorChanged != null)
                    {
                        OnArmorChanged(m_CurrentArmor);
                    }
                    break;
                case Level.Strengh.Heal:
                    m_HealRate = enemyData.healRate;
                    // A unit counts as healable exactly when its heal rate is positive.
                    m_IsHealable = m_HealRate > 0;
                    break;
                case Level.Strengh.HealArmor:
                    m_CurrentArmor = m_MaxArmor = enemyData.armor;
                    m_HealRate = enemyData.healRate;
                    m_IsHealable = m_HealRate > 0;
                    if (OnArmorChanged != null)
                    {
                        OnArmorChanged(m_CurrentArmor);
                    }
                    break;
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Sets health to full and copies the honey values. The speed limits reach the AI movement
        /// controller only when both the controller and its movement controller exist.
        /// </summary>
        protected override void Initialise(CustomAttributeContainer in_UnitData)
        {
            base.Initialise(in_UnitData);

            EnemyUnitAttributeContainer enemyData = (in_UnitData as EnemyUnitAttributeContainer);
            if (enemyData != null)
            {
                m_CurrentHealthPoints = m_MaxHealthPoints = enemyData.health;
                m_StolenHoneyAmount = enemyData.stolenHoneyAmount;
                m_HoneyDewDropAmount = enemyData.honeyDewDropAmount;
                m_HoneyDewDropChance = enemyData.honeyDewDropChance;

                if (m_Unit.AIController != null && m_Unit.AIController.movementController != null)
                {
                    m_Unit.AIController.movementController.minSpeed = enemyData.minMovementSpeed;
                    m_Unit.AIController.movementController.maxSpeed = enemyData.movementSpeed;
                }
            }
        }

        /// <summary>
        /// Heals m_HealRate times frame time times the heal multiplier; a rate of 4, a multiplier
        /// of 0.5 and a 0.02 s frame give 0.04. OnUnitHealed fires on every step, while
        /// OnFullHealed fires only when health exactly equals the maximum afterwards. The method
        /// returns false, and does nothing, when health is already at or above the maximum.
        /// </summary>
        public bool HealOneStep()
        {
            if (m_CurrentHealthPoints < m_MaxHealthPoints)
            {
                ChangeHealthPoints(m_HealRate * Time.deltaTime * m_CurrenHealRateMultiplier);
                if (OnUnitHealed != null)
                {
                    OnUnitHealed(this);
                }
                if (m_CurrentHealthPoints == m_MaxHealthPoints)
                {
                    if (OnFullHealed != null)
                    {
                        OnFullHealed();
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Damage is scaled first, so -10 with a factor of 1.5 becomes -15. While armor is above 0
        /// all of it goes to armor, even the part beyond what armor can absorb: armor 5 hit by -15
        /// ends at 0 and health is untouched. Positive amounts always reach health.
        /// </summary>
        public override void ChangeHealthPoints(float in_Amount)
        {
            if (in_Amount < 0f)
            {
                in_Amount *= m_DamageFactor;
            }
            if (armor > 0f && in_Amount < 0f)
            {
                ChangeArmorPoints(in_Amount);
            }
            else
            {
                base.ChangeHealthPoints(in_Amount);

                if (in_Amount < 0)
                {
                    m_AccumulatedDamage += Mathf.Abs(in_Amount);
                    // At the threshold two blood particles are emitted and the total is reset to
                    // 0, so any excess is dropped: 1.5 followed by 1.2 reaches 2.7, triggers a
                    // burst and resets.
                    if (m_AccumulatedDamage >= 2f)
                    {
                        GlobalParticleSystemManager.GetSystem(GlobalParticleSystem.GlobalParticleType.BloodOne).Emit(transform.position, 1, true);
                        GlobalParticleSystemManager.GetSystem(GlobalParticleSystem.GlobalParticleType.BloodTwo).Emit(transform.position, 1, true);
                        m_AccumulatedDamage = 0f;
                    }
                }
            }
        }

        public void ChangeArmorPoints(float in_Amount)
        {
            // Clamps to the range from 0 to max armor; the setter clamps again and raises
            // OnArmorChanged only on a real change.
            armor = Mathf.Min(Mathf.Max(m_CurrentArmor + in_Amount, 0f), m_MaxArmor);
        }

        /// <summary>
        /// Gives every descendant the same layer, depth first.
        /// </summary>
        private void SetLayerRecursively(Transform in_Root, int in_Layer)
        {
            in_Root.gameObject.layer = in_Layer;
            for (int i = 0; i < in_Root.childCount; i++)
            {
                SetLayerRecursively(in_Root.GetChild(i), in_Layer);
            }
        }

        /// <summary>
        /// Reached from effects' own requests, from RemoveOnOffEffects and from OnDisable.
        /// Listeners are told before the effect leaves the list, and removing an effect that is not
        /// in the list leaves the list unchanged.
        /// </summary>
        private void OnRequestEffectRemoval(DebuffEffect in_Effect)
        {
            try
            {
                in_Effect.OnRequestEffectRemoval -= OnRequestEffectRemoval;
                if (OnDebuffEffectRemoved != null)
                {
                    OnDebuffEffectRemoved(in_Effect);
                }
                m_ActiveDebuffEffects.Remove(in_Effect);
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        #region Properties

        public bool isHealable
        {
            get
            {
                return m_IsHealable;
            }
        }

        public float maxArmor
        {
            get
            {
                return m_MaxArmor;
            }
        }

        public float armor
        {
            get
            {
                return m_CurrentArmor;
            }
            set
            {
                // Clamped to the range from 0 to m_MaxArmor, so with a max of 20 a write of 25
                // stores 20.
                value = Mathf.Max(0, Mathf.Min(value, m_MaxArmor));
                if (m_CurrentArmor != value)
                {
                    m_CurrentArmor = value;
                    if (OnArmorChanged != null)
                    {
                        OnArmorChanged(m_CurrentArmor);
                    }
                }
            }
        }

        public float healRate
        {
            get
            {
                return m_HealRate;
            }
        }

        public float movementSpeedMultiplier
        {
            get
            {
                return m_CurrentMovementSpeedMultiplier;
            }
            set
            {
                if (m_IsEnemyBuilding)
                {
                    return;
                }

                m_CurrentMovementSpeedMultiplier = value;
                GetComponent<MobileUnit>().SlowDown(m_CurrentMovementSpeedMultiplier);
            }
        }

        public float healRateMultiplier
        {
            get
            {
                return m_CurrenHealRateMultiplier;
            }
            set
            {
                m_CurrenHealRateMultiplier = value;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy; edits made through it raise no added or removed
        /// events.
        /// </summary>
        public List<DebuffEffect> activeDebuffEffects
        {
            get
            {
                return m_ActiveDebuffEffects;
            }
        }

        public bool isCloakable
        {
            get { return m_IsCloakable; }
        }

        public bool isCurrentlyCloaked
        {
            get { return m_IsCurrentlyCloaked; }
            set
            {
                m_IsCurrentlyCloaked = value;
                // Asking to cloak while forceDecloak is set leaves the unit uncloaked. Either way
                // the whole hierarchy is moved to the matching layer.
                if (value && m_ForceDecloak)
                {
                    m_IsCurrentlyCloaked = false;
                }
                SetLayerRecursively(transform, m_IsCurrentlyCloaked ? LayerMask.NameToLayer("EnemyUnitCloaked") : LayerMask.NameToLayer("EnemyUnit"));
            }
        }

        public bool forceDecloak
        {
            get
            {
                return m_ForceDecloak;
            }
            set
            {
                // Setting true uncloaks at once, but setting false does not re-cloak; the unit
                // stays visible until isCurrentlyCloaked is set to true again.
                m_ForceDecloak = value;
                if (m_ForceDecloak)
                {
                    isCurrentlyCloaked = false;
                }
            }
        }

        public float damageFactor
        {
            get { return m_DamageFactor; }
            set { m_DamageFactor = value; }
        }

        public int stolenHoneyAmount
        {
            get { return m_StolenHoneyAmount; }
        }

        public float honeyDewDropChance
        {
            get { return m_HoneyDewDropChance; }
        }

        public float honeyDewDropAmount
        {
            get { return m_HoneyDewDropAmount; }
        }
        #endregion Properties
    }
}
