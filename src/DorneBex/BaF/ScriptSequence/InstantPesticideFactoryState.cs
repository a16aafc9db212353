/*
 * Starts the pesticide process on a Facility in the scene as soon as the state is entered, then
 * advances. FindObjectOfType returns one active Facility, so if the scene holds several, only that
 * one gets the call. A Facility must exist in the scene when this state is entered.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.BaF.UI;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class InstantPesticideFactoryState : BaseState
    {
        public InstantPesticideFactoryState() { }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            FindObjectOfType<Facility>().StartPesticide();
            NextState();
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }
    }
}
