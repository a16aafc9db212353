/*
 * Waits for a set number of PollinateNeighbor.OnPollinate events, counted per instance in
 * m_RemainingCount, then calls NextState and stops listening. The subscription is removed in
 * OnStateMachineExit, not OnStateExit, so it can last beyond this state until the enclosing state
 * machine is left or the count completes.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using UnityEngine;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class PollinateState : BaseState
    {
        [SerializeField]
        private int m_PollinateCount = 0;
        private int m_RemainingCount = 0;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_RemainingCount = m_PollinateCount;
      
            PollinateNeighbor.OnPollinate -= OnPollinate;
            PollinateNeighbor.OnPollinate += OnPollinate;
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
            PollinateNeighbor.OnPollinate -= OnPollinate;
            base.OnStateMachineExit(animator, stateMachinePathHash);
        }

        private void OnPollinate(HexTile in_Hextile)
        {
            try
            {
                m_RemainingCount--;
                // Example: m_PollinateCount 2 counts down to 1, then 0, and the second event
                // advances. With 0 configured, the first event gives -1 and this never matches.
                if (m_RemainingCount == 0)
                {
                    NextState();
                    PollinateNeighbor.OnPollinate -= OnPollinate;
                }
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }

        }
    }
}
