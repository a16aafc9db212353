/*
 * Waits until any facility reports an influence range at least as large as the configured value,
 * then advances the sequence. The subscription to the static facility event lasts from enter to
 * exit. The handler also removes itself before advancing, so one entry advances at most once.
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
    public class WaitUntilFacilityInfluenceReached : BaseState
    {
        [SerializeField]
        private int m_RangeWaitingFor = 1;

        public WaitUntilFacilityInfluenceReached()
        {
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_IsInteruptable = true;
            // Removing the handler before adding it prevents a double subscription when the state
            // is re-entered.
            Facility.OnFacilityIncreaseInfluence -= OnFacilityInfluenceIncreased;
            Facility.OnFacilityIncreaseInfluence += OnFacilityInfluenceIncreased;
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Facility.OnFacilityIncreaseInfluence -= OnFacilityInfluenceIncreased;
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        void OnFacilityInfluenceIncreased(Facility in_Facility, int in_Range)
        {
            // Exceptions raised while advancing go to ExceptionHandler instead of propagating into
            // the facility's event invocation.
            try
            {
                // This is a threshold test. With m_RangeWaitingFor 2, a report of range 1 is
                // ignored and a report of range 2 or 3 advances.
                if(in_Range < m_RangeWaitingFor)
                    return;
                Facility.OnFacilityIncreaseInfluence -= OnFacilityInfluenceIncreased;
                NextState();
            }
            catch (System.Exception exception) { ExceptionHandler.HandleException(exception); }
        }
    }
}
