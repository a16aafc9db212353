/*
 * Holds the game's unit tables as a ScriptableObject asset and answers lookups by enum key. Each
 * lookup scans its list for the one entry of that type. Friendly units link to their base unit
 * through baseUnit, forming upgrade chains. The price query follows that chain up to the base
 * unit, and the category query keeps only the base units.
 */
using DorneBex.BaF.Units;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorneBex.BaF.Config
{
    public class UnitDatabase : ScriptableObject
    {

        public List<EnemyUnitAttributeContainer> m_EnemyUnits = new List<EnemyUnitAttributeContainer>();
        public List<FriendlyUnitAttributeContainer> m_FriendlyUnits = new List<FriendlyUnitAttributeContainer>();
        public List<WeaponAttributeContainer> m_Weapons = new List<WeaponAttributeContainer>();
        public List<SpecialUnitAttributeContainer> m_SpecialUnits = new List<SpecialUnitAttributeContainer>();
        /// <summary>
        /// Keyed by a weapon and enemy pair; a pair with no entry counts as a factor of 1.
        /// </summary>
        public List<WeaponEnemyDamageFactor> m_DamageFactors = new List<WeaponEnemyDamageFactor>();

        public FriendlyUnitAttributeContainer GetFriendlyUnitData(UnitManager.UnitType in_UnitType)
        {
            // SingleOrDefault returns null when nothing matches and throws if two entries share a
            // type, so each type may appear only once.
            return m_FriendlyUnits
                .Where(unitData => unitData.unitType == in_UnitType)
                .SingleOrDefault();
        }

        public float GetPriceForBaseUnit(UnitManager.UnitType in_UnitType)
        {
            UnitManager.UnitType unitType = in_UnitType;
            FriendlyUnitAttributeContainer unitData = GetFriendlyUnitData(unitType);

            if (unitData != null)
            {
                // Walks up to the base unit. For example, a level-3 tower based on level 2, which
                // is based on level 1, ends on level 1 and returns that unit's pollen price.
                while (unitData.baseUnit != null)
                {
                    unitType = unitData.baseUnit.unitType;
                    unitData = GetFriendlyUnitData(unitType);
                }
                return unitData.price.pollen;
            }
            // An unknown unit type costs 0.
            return 0;
        }


        public FriendlyUnitAttributeContainer[] GetFriendlyUnitUpgrades(UnitManager.UnitType in_UnitType)
        {
            var unitData = GetFriendlyUnitData(in_UnitType);

            if (unitData != null)
            {
                return unitData.upgrades;
            }
            // Null for an unknown type, so callers must check before iterating.
            return null;
        }
        public List<FriendlyUnitAttributeContainer> GetFriendlyUnitsByCategory(UnitManager.TowerCategory in_TowerCategory)
        {
            List<FriendlyUnitAttributeContainer> items = new List<FriendlyUnitAttributeContainer>();
            foreach(var item in m_FriendlyUnits)
            {
                // Upgrades are skipped. The result keeps list order and is empty, not null, when
                // nothing matches.
                if(item.category == in_TowerCategory && item.baseUnit == null)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        public EnemyUnitAttributeContainer GetEnemyUnitData(UnitManager.UnitType in_UnitType)
        {
            return m_EnemyUnits
                .Where(unitData => unitData.unitType == in_UnitType)
                .SingleOrDefault();
        }

        public SpecialUnitAttributeContainer GetSpecialUnitData(UnitManager.SpecialUnityType in_SpecialUnitType)
        {
            return m_SpecialUnits.Where(specialUnitData => specialUnitData.specialUnitType == in_SpecialUnitType).SingleOrDefault();
        }

        public WeaponAttributeContainer GetWeaponData(UnitManager.WeaponType in_WeaponType)
        {
            return m_Weapons.Where(weapon => weapon.weaponType == in_WeaponType).SingleOrDefault();
        }

        public float GetDamageFactor(UnitManager.WeaponType in_WeaponType, UnitManager.UnitType in_UnitType)
        {
            float factor = m_DamageFactors
                .Where(damageFactor => damageFactor.weapon == in_WeaponType && damageFactor.enemy == in_UnitType)
                .Select(damageFactor => damageFactor.factor)
                .SingleOrDefault();

            // SingleOrDefault gives 0 for a missing pair, so 0 becomes 1. For example, no entry
            // gives 1, an entry of 1.5 gives 1.5, and a stored 0 gives 1.
            return (factor != 0) ? factor : 1f;
        }

    }
}
