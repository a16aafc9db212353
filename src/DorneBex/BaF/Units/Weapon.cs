/*
 * Base for weapons that load their stats from the unit database and apply debuffs to enemies.
 * Initialise must run before use: it fetches the attribute container for the weapon type and
 * scales most stats by the owner's level. It also orients the object and plays the shot sound.
 * ApplyDebuffEffects asks the enemy to add debuffs and records the on-off ones per enemy in
 * m_UnitEffectMap. RemoveOnOffEffects later hands exactly those back, and disabling the weapon
 * removes all of them. Subclasses and effects read the computed values through the public
 * properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;

namespace DorneBex.BaF.Units
{
    public class Weapon : MonoBehaviour
    {
        [SerializeField]
        protected UnitManager.WeaponType m_WeaponType;
        [SerializeField]
        protected WeaponAttributeContainer m_WeaponAttributeContainer;

        protected UnitData m_UnitData;
        protected Vector3 m_StartPosition;
        protected float m_MovementSpeed;
        protected float m_InitialDamage;
        protected float m_InitialArmorDamage;
        protected float m_AreaOfEffect;
        protected float m_DotDuration;
        protected float m_DotDamage;
        protected float m_DotArmorDamage;
        protected float m_LiveTime;
        protected float m_FireRate;
        protected float m_HealRateMultiplier;
        protected float m_DamageIncreaseFactor;
        protected Vector3 m_Direction = Vector3.forward;
        protected float m_SlowDownFactor = 1.0f;
        /// <summary>
        /// On-off effects this weapon has placed on each enemy, kept until RemoveOnOffEffects takes
        /// them off.
        /// </summary>
        protected Dictionary<EnemyUnitData, List<OnOffEffect>> m_UnitEffectMap = new Dictionary<EnemyUnitData, List<OnOffEffect>>();

        /// <summary>
        /// Routes Unity's enable and disable messages to virtual hooks that subclasses can
        /// override.
        /// </summary>
        private void OnEnable()
        {
            OnEnabled();
        }

        private void OnDisable()
        {
            OnDisabled();
        }

        public virtual void Initialise(FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            // Attributes are re-read on every Initialise and replace any container assigned in the
            // inspector.
            m_WeaponAttributeContainer = GameParams.unitDB.GetWeaponData(m_WeaponType);

            m_UnitData = in_UnitData;
            m_MovementSpeed = m_WeaponAttributeContainer.movementSpeed;
            // Level-scaled values use the owner's level against FriendlyUnitData.MAX_LEVEL, with
            // the container's value as the base.
            m_InitialDamage = m_WeaponAttributeContainer.levelProgression.damage.GetValueAtLevel((m_UnitData as FriendlyUnitData).level, FriendlyUnitData.MAX_LEVEL, m_WeaponAttributeContainer.initialDamage);
            m_AreaOfEffect = m_WeaponAttributeContainer.areaOfEffect;
            // The level-scaled area replaces the base value assigned on the line above.
            m_AreaOfEffect = m_WeaponAttributeContainer.levelProgression.areaOfEffect.GetValueAtLevel((m_UnitData as FriendlyUnitData).level, FriendlyUnitData.MAX_LEVEL, m_WeaponAttributeContainer.areaOfEffect);
            m_DotDamage = m_WeaponAttributeContainer.levelProgression.dotDamage.GetValueAtLevel((m_UnitData as FriendlyUnitData).level, FriendlyUnitData.MAX_LEVEL, m_WeaponAttributeContainer.dotDamage);
            m_DotArmorDamage = m_WeaponAttributeContainer.levelProgression.dotArmorDamage.GetValueAtLevel((m_UnitData as FriendlyUnitData).level, FriendlyUnitData.MAX_LEVEL, m_WeaponAttributeContainer.dotArmorDamage);
            m_FireRate = m_WeaponAttributeContainer.levelProgression.fireRate.GetValueAtLevel((m_UnitData as FriendlyUnitData).level, FriendlyUnitData.MAX_LEVEL, m_WeaponAttributeContainer.fireRate);

            // Optional attributes fall back to neutral values: heal multiplier 1, damage increase
            // 0 and slow factor 1.
            CustomAttribute attribute = m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.HealRateReductionFactor);
            if(attribute != null) {
                m_HealRateMultiplier = m_WeaponAttributeContainer.levelProgression.healRateReduction.GetValueAtLevel((m_UnitData as FriendlyUnitData).level, FriendlyUnitData.MAX_LEVEL, attribute.floatValue);
            } else {
                m_HealRateMultiplier = 1.0f;
            }

            attribute = m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.SensibilityFactor);
            if(attribute != null) {
                m_DamageIncreaseFactor = m_WeaponAttributeContainer.levelProgression.damageIncrease.GetValueAtLevel((m_UnitData as FriendlyUnitData).level, FriendlyUnitData.MAX_LEVEL, attribute.floatValue);
            } else {
                m_DamageIncreaseFactor = 0.0f;
            }

            attribute = m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.SlowDownFactor);
            if(attribute != null) {
                m_SlowDownFactor = m_WeaponAttributeContainer.levelProgression.slowDown.GetValueAtLevel((m_UnitData as FriendlyUnitData).level, FriendlyUnitData.MAX_LEVEL, attribute.floatValue);
            } else {
                m_SlowDownFactor = 1.0f;
            }

            // Armor damage, dot duration and live time are not level-scaled.
            m_InitialArmorDamage = m_WeaponAttributeContainer.initialArmorDamage;
            m_DotDuration = m_WeaponAttributeContainer.dotDuration;
            m_LiveTime = m_WeaponAttributeContainer.liveTime;
            
            // Projectiles measure their range from this position.
            m_StartPosition = transform.position;

            m_Direction = in_Direction;

            // The object faces opposite its travel direction; a zero direction gives world forward
            // instead.
            if(in_Direction != Vector3.zero) {
                transform.forward = -in_Direction;
            } else {
                transform.forward = Vector3.forward;
            }

            // Stops and clears leftover particles so a reused object starts without old ones.
            if(GetComponent<ParticleSystem>() != null) {
                if(GetComponent<ParticleSystem>().isPlaying) {
                    GetComponent<ParticleSystem>().Stop();
                }

                GetComponent<ParticleSystem>().Clear();
            }

            Audio.AudioManager.PlaySound(m_WeaponAttributeContainer.shotSound, m_StartPosition);
        }

        /// <summary>
        /// Null enemies are ignored. The enemy's AddDebuffEffects creates the effects, and only the
        /// on-off ones are recorded, appended to any list already held for that enemy.
        /// </summary>
        protected void ApplyDebuffEffects(EnemyUnitData in_EnemyUnitData)
        {
            if(in_EnemyUnitData == null) {
                return;
            }

            List<OnOffEffect> onOffEffects = null;

            if(!m_UnitEffectMap.ContainsKey(in_EnemyUnitData)) {
                onOffEffects = new List<OnOffEffect>();
                m_UnitEffectMap.Add(in_EnemyUnitData, onOffEffects);
            } else {
                onOffEffects = m_UnitEffectMap[in_EnemyUnitData];
            }

            List<DebuffEffect> effects = in_EnemyUnitData.AddDebuffEffects(this);

            for (int i = 0; i < effects.Count; i++)
            {
                OnOffEffect onOffEffect = effects[i] as OnOffEffect;
                
                if(onOffEffect != null) {
                    onOffEffects.Add(onOffEffect);
                }
            }
        }

        /// <summary>
        /// Does nothing for enemies with no recorded effects.
        /// </summary>
        protected void RemoveOnOffEffects(EnemyUnitData in_EnemyUnitData)
        {
            if(m_UnitEffectMap.ContainsKey(in_EnemyUnitData)) {
                in_EnemyUnitData.RemoveOnOffEffects(m_UnitEffectMap[in_EnemyUnitData]);
                m_UnitEffectMap.Remove(in_EnemyUnitData);
            }
        }

        protected virtual void OnEnabled()
        {

        }

        protected virtual void OnDisabled()
        {
            // Keys are copied first because RemoveOnOffEffects deletes entries, which would break
            // enumeration over the live key collection.
            EnemyUnitData[] keys = new EnemyUnitData[m_UnitEffectMap.Count];
            m_UnitEffectMap.Keys.CopyTo(keys, 0);

            for (int i = 0; i < keys.Length; i++)
            {
                RemoveOnOffEffects(keys[i]);
            }
        }

        public WeaponAttributeContainer attributes {
            get { return m_WeaponAttributeContainer; }
        }

        public UnitManager.WeaponType weaponType {
            get { return m_WeaponType; }
        }

        public float movementSpeed {
            get { return m_MovementSpeed; }
        }

        public float initialDamage {
            get { return m_InitialDamage; }
        }

        public float initialArmorDamage {
            get { return m_InitialArmorDamage; }
        }

        public float areaOfEffect {
            get { return m_AreaOfEffect; }
        }

        public float dotDuration {
            get { return m_DotDuration; }
        }

        public float dotDamage {
            get { return m_DotDamage; }
        }

        public float dotArmorDamage {
            get { return m_DotArmorDamage; }
        }

        public float liveTime {
            get { return m_LiveTime; }
        }

        public float fireRate {
            get { return m_FireRate; }
        }

        /// <summary>
        /// Returns the heal rate multiplier, which OnOffEffect uses as its heal reduction value.
        /// </summary>
        public float healRateReduction {
            get { return m_HealRateMultiplier; }
        }
        public float slowDownFactor {
            get { return m_SlowDownFactor; }
        }

        public float damageIncreaseFactor {
            get { return m_DamageIncreaseFactor; }
        }
    }
}
