/*
 * A debuff that stays on an enemy until stopped, shared with other on-off effects acting on the
 * same parameter of that unit. On Initialise, a new effect counts the existing effects on its
 * parameter and registers with each of them. Both sides subscribe to each other's removal event,
 * so counters drop when one effect stops. Only an effect whose counter is 1 applies continuously
 * or resets the parameter on Stop. This keeps stacked effects from doubling damage or undoing each
 * other's slow early.
 */
using System;
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.Utils;
using UnityEngine;
using DorneBex.Utils.ObjectPooling;

namespace DorneBex.BaF.Units
{
    [Serializable]
    public class OnOffEffect : DebuffEffect
    {
        public int id = -1;
        private static int s_id = 0;
        public delegate void DelegateOnOffEffectRemoved(OnOffEffect in_Effect);

        private bool m_ApplyContinuously;
        /// <summary>
        /// Number of on-off effects on the same parameter of the unit, this one included.
        /// </summary>
        private int m_InstanceCounter = 1;

        public event DelegateOnOffEffectRemoved OnOnOffEffectRemoved;
        
        public override void Update()
        {
            base.Update();

            // Health and armor effects tick each frame only while this is the sole effect on that
            // parameter.
            if(m_ApplyContinuously && m_InstanceCounter == 1) {
                ApplyEffect();
            }
        }

        public override bool Initialise(EnemyUnitData in_EnemyUnitData, Weapon in_WeaponData)
        {
            base.Initialise(in_EnemyUnitData, in_WeaponData);
            
            // Ids come from a static counter shared by all instances.
            id = s_id; s_id++;

            List<DebuffEffect> effects = m_UnitData.activeDebuffEffects;

            for (int i = 0; i < effects.Count; i++)
            {
                OnOffEffect effect = effects[i] as OnOffEffect;

                // Example with two slow effects: the second finds the first and its counter rises
                // to 2. Through RegisterEffectInstance, the first's counter also rises to 2.
                if(effect != null && effect != this && effect.affectedParameter == affectedParameter) {
                    ++m_InstanceCounter;
                    effect.OnOnOffEffectRemoved += HandleOnOffEffectRemoved;

                    effect.RegisterEffectInstance(this);
                }
            }

            switch(m_ParameterType)
            {
                case ParameterType.Health:
                m_EffectValue = in_WeaponData.dotDamage;
                m_ApplyContinuously = true;
                break;

                case ParameterType.Armor:
                m_EffectValue = in_WeaponData.dotArmorDamage;
                m_ApplyContinuously = true;
                break;

                case ParameterType.MovementSpeed:
                m_EffectValue = in_WeaponData.slowDownFactor;
                break;

                case ParameterType.Decloak: break;

                case ParameterType.HealReduction:
                {
                    m_EffectValue = in_WeaponData.healRateReduction;
                }
                break;

                case ParameterType.SensibilityIncrease:
                {
                    m_EffectValue = in_WeaponData.damageIncreaseFactor;
                }
                break;

                default:
                Debug.LogError("Inappropriate parameter type");
                RequestRemoval();
                return false;
            }

            // Every accepted parameter type, not only damage, is scaled by the weapon-versus-unit
            // damage factor before the first application.
            m_EffectValue *= GameParams.unitDB.GetDamageFactor(in_WeaponData.weaponType, in_EnemyUnitData.unitType);
            ApplyEffect();
            return true;
        }

        public void Stop()
        {
            // Only the last effect on a parameter restores its neutral value; health and armor
            // have nothing to reset.
            if(m_InstanceCounter == 1 && m_UnitData != null) {
                switch(m_ParameterType)
                {
                    case ParameterType.MovementSpeed:
                    {
                        m_UnitData.movementSpeedMultiplier = 1.0f;
                    }
                    break;

                    case ParameterType.Decloak:
                    {
                        m_UnitData.forceDecloak = false;
                    }
                    break;

                    case ParameterType.HealReduction:
                    {
                        m_UnitData.healRateMultiplier = 1.0f;
                    }
                    break;

                    case ParameterType.SensibilityIncrease:
                    {
                        m_UnitData.damageFactor = 1.0f;
                    }
                    break;
                }
            }

            // Raising the event lets the remaining effects on this parameter decrement their
            // counters.
            if(OnOnOffEffectRemoved != null) {
                OnOnOffEffectRemoved(this);
            }
        }

        protected override void RequestRemoval()
        {
            base.RequestRemoval();
        }

        public void RegisterEffectInstance(OnOffEffect in_Effect)
        {
            if(in_Effect.affectedParameter == affectedParameter) {
                in_Effect.OnOnOffEffectRemoved += HandleOnOffEffectRemoved;
                m_InstanceCounter++;
            }
        }

        /// <summary>
        /// Unsubscribes from the stopped effect so each removal is counted once; exceptions go to
        /// ExceptionHandler.
        /// </summary>
        private void HandleOnOffEffectRemoved(OnOffEffect in_Effect)
        {
            try {
                in_Effect.OnOnOffEffectRemoved -= HandleOnOffEffectRemoved;
                m_InstanceCounter--;
            } catch(Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
