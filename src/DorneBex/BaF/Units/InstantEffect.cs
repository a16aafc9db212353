/*
 * Applies a debuff at the moment of initialisation. Initialise takes the weapon's initial health
 * or armor damage as the value, scales it by the damage factor for the weapon and unit types, and
 * applies it. The first Update then requests removal.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.SFX;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class InstantEffect : DebuffEffect
    {
        #region Attributes
        #endregion

        #region Unity callbacks
        #endregion

        #region Public methods
        public override void Update()
        {
            this.RequestRemoval();
        }

        public override bool Initialise(EnemyUnitData in_EnemyUnitData, Weapon in_WeaponData)
        {
            base.Initialise(in_EnemyUnitData, in_WeaponData);

            // Only Health and Armor are valid here; any other parameter logs an error and returns
            // false with nothing applied.
            switch (this.m_ParameterType)
            {
                case ParameterType.Health:
                    m_EffectValue = in_WeaponData.initialDamage;
                    break;
                case ParameterType.Armor:
                    m_EffectValue = in_WeaponData.initialArmorDamage;
                    break;
                default:
                    Debug.LogError("Inappropriate parameter type");
                    return false;
            }

            // Example: initial damage 20 and a damage factor of 1.5 give 30, which ApplyEffect
            // then multiplies by the frame time.
            m_EffectValue *= GameParams.unitDB.GetDamageFactor(in_WeaponData.weaponType, in_EnemyUnitData.unitType);
            ApplyEffect();

            return true;
        }

        
        #endregion

        #region Protected methods
        protected override void RequestRemoval()
        {
             base.RequestRemoval();
        }

        #endregion

        #region Coroutines
        #endregion
    }
}
