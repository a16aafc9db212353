/*
 * Asset configuring a friendly tower unit: category, unit and two weapon types, visuals, stats,
 * price, level progression, targeting priority and display metadata.
 */
using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using UnityEngine;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class FriendlyUnitAttributeContainer : CustomAttributeContainer
	{
        public UnitManager.TowerCategory category;
        public UnitManager.UnitType unitType;
        public UnitManager.WeaponType weaponType;
        public UnitManager.WeaponType secondWeaponType;

        // Visual Assets
        public Sprite icon = null;
        public Sprite hexMenuIcon = null;
        public string title;
        public float rangeOfInfluence = 0.0f;
        public float movementSpeed;
        public float turnSpeed;
        public float sustenanceCost;
        public float health;
        /// <summary>
        /// Created with each instance, so the price is not null by default.
        /// </summary>
        public ResourcePackage price = new ResourcePackage();
        public FriendlyUnitLevelProgression levelProgression = null;
        public Unit prefab = null;
        public PrioritySetting prioritySettings = null;

        /// <summary>
        /// Together with baseUnit, this references other containers of the same type so assets can
        /// link to one another; both default to null.
        /// </summary>
        public FriendlyUnitAttributeContainer[] upgrades = null;
        public FriendlyUnitAttributeContainer baseUnit = null;

        public TowerMetaData metaData = null;
	}
}
