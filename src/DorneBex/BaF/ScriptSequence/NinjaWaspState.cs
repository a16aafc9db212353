/*
 * Makes the BlackNinjaWasp found in the scene attack on entry, then calls NextState on each
 * update.
 */
using DorneBex.BaF.Units;
using DorneBex.Utils;
using UnityEngine;


namespace DorneBex.BaF.ScriptSequence
{
    public class NinjaWaspState : BaseState
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // FindObjectOfType returns one matching active object or null, so the scene needs a
            // BlackNinjaWasp or the Attack call throws.
            BlackNinjaWasp NinjaWasp = FindObjectOfType<BlackNinjaWasp>();
            NinjaWasp.Attack();

            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            NextState();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }
    }
}
