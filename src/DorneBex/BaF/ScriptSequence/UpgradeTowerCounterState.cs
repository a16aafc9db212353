/*
 * Counts tower upgrades of one type reported through ValidateInteraction and calls NextState once
 * m_Count of them have happened; every interaction is allowed through.
 */
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class UpgradeTowerCounterState : BaseState
    {
        [SerializeField]
        private Units.UnitManager.UnitType m_TowerType;

        [SerializeField]
        private int m_Count;
        private int m_RemainingCount;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Reset on every entry, so each run needs the full count again.
            m_RemainingCount = m_Count;
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            if (in_Type != InteractionType.UpgradeTower)
            {
                return true;
            }

            if (in_Data.unitType != m_TowerType)
            {
                return true;
            }

            m_RemainingCount--;
            // Equality rather than a lower bound: with m_Count 2, NextState fires on the second
            // upgrade only, and an m_Count of 0 is never reached.
            if (m_RemainingCount == 0)
            {
                NextState();
            }

            return true;
        }
    }
}
