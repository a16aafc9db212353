/*
 * Adds a special unit type, a cooldown time and damage to the attributes inherited from
 * CustomAttributeContainer.
 */
using System;
using DorneBex.BaF.Units;
using UnityEngine;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Config
{
    [Serializable]
    public class SpecialUnitAttributeContainer : CustomAttributeContainer
    {
        public UnitManager.SpecialUnityType specialUnitType;
        public float cooldownTime;
        public float damage;
    }
}
