/*
 * Describes an enemy for display: title, description, typed attribute values, specialties and the
 * unit types listed as best defense against it.
 */
using DorneBex.BaF.Units;
using System;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class EnemyMetaData
	{
        public enum SpecialtyType
        {
            Cloaked,
            Infection,
            NoPath,
            Horde,
            Speedy,
            StealsMore,
            Spider
        }

        [Serializable]
        public class AttributeData
        {
            public enum Type
            {
                None,
                HealthPoints,
                ArmorPoints,
                Speed,
                StealAmount
            }

            /// <summary>
            /// Each entry pairs its type with both an int and a float value, a unit label and a
            /// discrete flag; nothing here picks which value applies.
            /// </summary>
            public Type type = Type.None;
            public int iValue;
            public float fValue;
            public string unitString;
            public bool isDiscreteValue = false;
        }

        public string title;
        public string description;
        public AttributeData[] attributes;
        public UnitManager.UnitType[] bestDefense;
        public SpecialtyType[] specialties;
	}
}
