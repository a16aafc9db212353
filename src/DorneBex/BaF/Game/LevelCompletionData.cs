/*
 * Serializable result of one level: rating criteria, stars earned, captured bees, remaining honey
 * pots, play time and star data.
 */
using UnityEngine;

namespace DorneBex.BaF.Game{
	[System.Serializable]
	public struct LevelCompletionData{
		public LevelRatingCriteria ratingCriteria;
		public int stars;
		public int capturedBees;
		public int remainigHoneyPots;
		public int playTime;
		public LevelStarData starData;
	}
}
