/*
 * Configures one weapon: its prefab and type, fire rate, movement speed and projectile life time,
 * immediate and over-time damage to health and armor, area of effect, shot and hit sounds, a spawn
 * position deviation, and the debuff effects applied on hit. WeaponLevelProgression groups one
 * ParameterProgressionData per scalable stat. Each of these turns a base value and a level into a
 * scaled value through its own curve and maximum factor.
 */
using DorneBex.BaF.SFX;
using DorneBex.BaF.Units;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.Config
{
    [Serializable]
	public class WeaponAttributeContainer : CustomAttributeContainer
    {
		[Tooltip("The weapon's prefab")]
		public Weapon prefab;
		public UnitManager.WeaponType weaponType;

		[Tooltip("FXEffect used on over time effects")]
		public FXManager.FXTypes OverTimeFXEffect;

        [Tooltip("Fire rate in shots per second")]
        public float fireRate;
        [Tooltip("Movement speed in world units per second")]
        public float movementSpeed;
        [Tooltip("Amount of health points subtracted immediately when an hitting an enemy")]
        public float initialDamage;
        [Tooltip("Amount of armor points subtracted immediately when an hitting an enemy")]
        public float initialArmorDamage;
        [Tooltip("Effect radius in world units")]
        public float areaOfEffect;

        [Tooltip("Duration in seconds for any damage-over-time effects")]
        public float dotDuration;
        [Tooltip("Reduced health points per second during active damage-over-time effects")]
        public float dotDamage;
        [Tooltip("Reduced armor points per second during active damage-over-time effects")]
        public float dotArmorDamage;

		[Tooltip("Life time in seconds for a single projectile")]
		public float liveTime;

		/// <summary>
		/// Holds the level scaling rules. Each entry's GetValueAtLevel takes the base value and
		/// returns base plus base times maxProgressionFactor times the curve value.
		/// </summary>
		public WeaponLevelProgression levelProgression;

		[Tooltip("The shot sound")]
		public SoundType shotSound;
		[Tooltip("The hit sound")]
		public SoundType hitSound;

        public float spawnPositionDeviation;

        [Tooltip("Debuff effects applied to hit enemy units")]
        public List<DebuffEffect.EffectType> effects = new List<DebuffEffect.EffectType>();
    }

    [Serializable]
	public class WeaponLevelProgression
	{
		/// <summary>
		/// The entries are independent of each other. A curve that stays at zero keeps the base
		/// value at every level. A maxProgressionFactor of 1 with a curve reaching 1 doubles the
		/// base value at the maximum level.
		/// </summary>
		public ParameterProgressionData damage;
		public ParameterProgressionData armorDamage;
		public ParameterProgressionData dotDamage;
		public ParameterProgressionData dotArmorDamage;
		public ParameterProgressionData fireRate;
        public ParameterProgressionData slowDown;
        public ParameterProgressionData healRateReduction;
        public ParameterProgressionData damageIncrease;
        public ParameterProgressionData areaOfEffect;
	}
}
