using DorneBex.BaF.Units;
using System;
using UnityEngine;

namespace DorneBex
{
	[Serializable]
    public class WaterParameters
    {
        public float boostThreshold = 49.0f;
        public float boostRateFactor = 2.0f;
        public float boostRangeFactor = 2.0f;
        public float boostSlowFactor = 0.5f;
        public float waterDecreaseFactor = 0.025f;
        public float boostDuration = 10.0f;
    }

    [Serializable]
    public class FacilityParameters
    {
		/// <summary>
		/// Time that neede to build the next State
		/// </summary>
	    [Tooltip("Time that neede to build the next State")]
	    public float timeToBuildState = 1.0f;
		/// <summary>
		/// Range in hextiles that are influence by the facility
		/// </summary>
	    [Tooltip("Range in hextiles that are influence by the facility")]
	    public int infectRange = 2;
		/// <summary>
		/// Time after the influence will be increased
		/// </summary>
	    [Tooltip("Time after the influence will be increased")]
	    public float timeToInfectIncrease = 10.0f;
    }

    [Serializable]
    public class PesticideParameters
    {
        /// <summary>
        /// Time in seconds that the pesticide cloud will be active on a field
        /// </summary>
        [Tooltip("Time in seconds that the pesticide cloud will be active on a field")]
        public float pesticideLifeTime = 15.0f;

        /// <summary>
        /// Time in seconds between each plane appearance (also used as the initial delay before the first appearance).
        /// </summary>
        [Tooltip("Time in seconds between each plane appearance (also used as the initial delay before the first appearance).")]
        public float planeAppearanceInterval = 60.0f;

        /// <summary>
        /// Movement speed of the pesticide plane in world units per second
        /// </summary>
        [Tooltip("Movement speed of the pesticide plane in world units per second")]
        public float planeSpeed = 2.0f;

        /// <summary>
        /// Altitude of the pesticide plane above the target tile
        /// </summary>
        [Tooltip("Altitude of the pesticide plane above the target tile")]
        public float altitudeAboveTarget = 2.0f;
    }

    [Serializable]
    public class WorkerBeeParameters
    {
        [Tooltip("")]
        public float buildCooldownTime = 20.0f;
    }

    [Serializable]
	public class ScorpionParameters
	{
		public float liveTime = 5.0f;
		public float radius = 3.0f;
		public float healTime = 5.0f;
	}
}
