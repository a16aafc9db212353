/*
 * A serialized setting that pairs an attribute kind with one float and one bool value, for
 * attaching tuning numbers to game objects.
 */
namespace DorneBex.BaF.Config {
	using System;

	using UnityEngine;

	// ------------------------------------------------------------------------
	// Custom Attributes
	// ------------------------------------------------------------------------
	[Serializable]
	public class CustomAttribute {
		//------------------------------------------------------------------------
		// Public
		//------------------------------------------------------------------------
		public enum AttributeType {
			FireRateBoost,
            DamageBoost,
			TargetHighlightRadius,
			SlowDownFactor,
			EnemyHealRateReduction,
			NumberOfMines,
			MaxConsecutiveHits,
			CloakDuration,
			DecloakDuration,
			RollingSpeed,
			MineExplosionCount,
			/// <summary>
			/// None is the default kind. Unity stores enum fields by their integer value, so
			/// inserting or reordering entries would change what saved assets refer to; new kinds
			/// belong at the end.
			/// </summary>
			None,
			HealRateReductionFactor,
			SensibilityFactor,
			PerHitDamageReduceFactor,
			RadiusIncreaseFactor,
		}

		public float		floatValue	= 0f;
		public bool			boolValue	= false;
		public AttributeType type		= AttributeType.None;
	}
}
