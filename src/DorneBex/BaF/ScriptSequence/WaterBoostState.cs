/*
 * Advances the sequence on the first update in which the level reports that it is boosted. The
 * state polls every update instead of subscribing to an event, so it has nothing to clean up on
 * exit.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.Utils;


namespace DorneBex.BaF.ScriptSequence
{
    public class WaterBoostState : BaseState
    {
        public WaterBoostState()
        {
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // NextState is called before the base update runs in the same frame.
            if(Level.Instance().IsBoosted())
            {
                NextState();
            }
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }
    }
}
