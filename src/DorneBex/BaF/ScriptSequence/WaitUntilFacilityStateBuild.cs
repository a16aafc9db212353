/*
 * Advances the sequence when any facility reports that it has built exactly the configured state
 * number. The handler is attached to the static facility event between enter and exit, and it
 * removes itself as soon as it matches.
 */
using System;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence
{
    public class WaitUntilFacilityStateBuild : BaseState
    {
        [SerializeField]
        private int m_StateWaitingFor = 1;

        public WaitUntilFacilityStateBuild()
        {
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_IsInteruptable = true;
            Facility.OnFacilityNextStateBuild -= OnFacilityStateBuild;
            Facility.OnFacilityNextStateBuild += OnFacilityStateBuild;
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Facility.OnFacilityNextStateBuild -= OnFacilityStateBuild;
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        void OnFacilityStateBuild(Facility in_Facility, int in_State)
        {
            try
            {
                // This is an exact match, unlike the influence wait. With m_StateWaitingFor 2, a
                // report of state 3 does not advance, so a state that was passed before entry
                // never completes here.
                if (in_State != m_StateWaitingFor)
                    return;
                // Unsubscribing first means a second matching build before exit cannot call
                // NextState again.
                Facility.OnFacilityNextStateBuild -= OnFacilityStateBuild;
                NextState();
            }
            catch (System.Exception exception) { ExceptionHandler.HandleException(exception); }
        }
    }
}
