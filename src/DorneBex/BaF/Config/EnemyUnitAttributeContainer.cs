/*
 * Asset holding an enemy unit's combat, movement and honeydew settings, its sprites, prefab and
 * display metadata, plus the inherited attribute lookup by type.
 */
using System;
using DorneBex.BaF.Units;
using UnityEngine;

namespace DorneBex.BaF.Config
{
	[Serializable]
	public class EnemyUnitAttributeContainer : CustomAttributeContainer
	{
        public UnitManager.UnitType unitType;
        public float health;
        public float armor = 0.0f;
        public float healRate;
        public float movementSpeed;
        /// <summary>
        /// Defaults to 0.8, a value kept apart from movementSpeed.
        /// </summary>
        public float minMovementSpeed = 0.8f;
        public float honeyDewDropChance = 0.0f;
        public int stolenHoneyAmount = 1;
        public float honeyDewDropAmount = 1.0f;
        public Sprite icon = null;
        public Sprite previewImage = null;
        public Unit prefab = null;
        public EnemyMetaData metaData = null;
	}
}
