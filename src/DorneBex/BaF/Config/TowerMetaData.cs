/*
 * Describes a tower for display: description, typed attribute values, preferred target unit types
 * and specialties; it mirrors EnemyMetaData's shape without a title.
 */
using DorneBex.BaF.Units;
using System;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class TowerMetaData
	{
        public enum SpecialtyType
        {
            BurnArmor,
            PoisonEnemy,
            DecloakEnemy,
            SlowDownEnemy,
            BoostDamage,
            BoostRange
        }

        [Serializable]
        public class AttributeData
        {
            /// <summary>
            /// Separate from the enemy AttributeData.Type, so one number means different kinds: 1
            /// is Range here but HealthPoints for enemies.
            /// </summary>
            public enum Type
            {
                None,
                Range,
                Damage,
                FireRate,
                DamageRadius,
                DamageDuration,
                DamageOverTime,
                SlowDown,
                Poison,
                Fire,
                DamageBoost,
                RangeBoost,
                EffectDuration,
                Stun
            }

            /// <summary>
            /// Defaults to None, so an entry left unset in the inspector carries no attribute type.
            /// </summary>
            public Type type = Type.None;
            public int iValue;
            public float fValue;
            public string unitString;
            public bool isDiscreteValue = false;
        }
        public string description;
        public AttributeData[] attributes;
        public UnitManager.UnitType[] bestTargets;
        public SpecialtyType[] specialties;
	}
}
