/*
 * A debuff that lasts for the weapon's dot duration. Health, armor and stun effects are reapplied
 * each frame, while movement speed and decloak are applied once at the start. Update counts
 * elapsed time; when the duration is up, it restores the affected parameter where needed and
 * requests removal. Reset restarts the timer.
 */
using System;
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;

namespace DorneBex.BaF.Units
{
    [Serializable]
    public class OverTimeEffect : DebuffEffect
    {
        private float m_EffectTime;
        private float m_ElapsedEffectTime;
        private bool m_ApplyContinuously = true;

        public override void Update()
        {
            m_ElapsedEffectTime += Time.deltaTime;

            // On expiry, slows go back to 1, stunned units resume moving, and decloak and
            // sensitivity return to neutral.
            if(m_ElapsedEffectTime >= m_EffectTime) {

                if(m_UnitData != null) {
                    switch(m_ParameterType)
                    {
                        case ParameterType.MovementSpeed:
                        {
                            m_UnitData.movementSpeedMultiplier = 1.0f;
                        }
                        break;

                        case ParameterType.Stun:
                        {
                            m_Unit.movementController.StartMovement();
                        }
                        break;

                        case ParameterType.Decloak:
                        {
                            m_UnitData.forceDecloak = false;
                        }
                        break;

                        case ParameterType.HealReduction:
                        {
                            // Heal reduction is set to the stored effect value, not to 1.
                            m_UnitData.healRateMultiplier = m_EffectValue;
                        }
                        break;

                        case ParameterType.SensibilityIncrease:
                        {
                            m_UnitData.damageFactor = 1.0f;
                        }
                        break;
                    }
                }

                RequestRemoval();
            } else {
                if(m_ApplyContinuously) {
                    ApplyEffect();
                }
            }
        }

        public override bool Initialise(EnemyUnitData in_EnemyUnitData, Weapon in_WeaponData)
        {
            base.Initialise(in_EnemyUnitData, in_WeaponData);
            
            switch(m_ParameterType)
            {
                case ParameterType.Health:
                m_EffectValue = in_WeaponData.dotDamage;
                break;

                case ParameterType.Armor:
                m_EffectValue = in_WeaponData.dotArmorDamage;
                break;

                case ParameterType.MovementSpeed:
                m_EffectValue = in_WeaponData.slowDownFactor;
                m_ApplyContinuously = false;
                break;

                // Stun keeps the default continuous application and takes no effect value.
                case ParameterType.Stun: break;

                case ParameterType.Decloak:
                m_ApplyContinuously = false;
                break;

                default:
                Debug.LogError("Inappropriate parameter type");
                RequestRemoval();
                return false;
            }

            m_EffectTime = in_WeaponData.dotDuration;

            // Only health and armor are scaled by the weapon-versus-unit damage factor.
            if(m_ParameterType == ParameterType.Health || m_ParameterType == ParameterType.Armor) {
                m_EffectValue*=GameParams.unitDB.GetDamageFactor(in_WeaponData.weaponType, in_EnemyUnitData.unitType);
            }

            // One-off effects are applied here once; continuous ones wait for Update.
            if(!m_ApplyContinuously) {
                ApplyEffect();
            }

            return true;
        }

        public override void Reset()
        {
            // Only the timer restarts; the continuous flag keeps its value.
            base.Reset();

            m_ElapsedEffectTime = 0.0f;
        }

        public bool applyContinuously {
            set { m_ApplyContinuously = value; }
            get { return m_ApplyContinuously; }
        }
    }

}
