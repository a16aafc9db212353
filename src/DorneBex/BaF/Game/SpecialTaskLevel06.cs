/*
 * Counts Level.OnBoostStarted events and reports completion once m_TargetBoostCount boosts (one by
 * default) have started. Removing the static handler before adding it keeps it from being
 * registered twice, and OnDestroy detaches it.
 */
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Game
{
	// Level 06 Task - Boost the bee hive the target number of times
	public class SpecialTaskLevel06 : SpecialTaskBase 
	{
		[SerializeField]
        private int m_TargetBoostCount = 1;
		private int m_BoostCount;

        private void Start()
        {
            Level.OnBoostStarted -= HandleBoostStarted;
            Level.OnBoostStarted += HandleBoostStarted;
        }

        private void OnDestroy()
        {
            Level.OnBoostStarted -= HandleBoostStarted;
        }

        protected void HandleBoostStarted()
        {
            m_BoostCount++;
        }

        protected override bool CustomCheckLogic()
        {
			return m_BoostCount >= m_TargetBoostCount;
        }
    }
}
