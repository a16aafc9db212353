/*
 * Sequence step that enables or disables one type of hex menu context object and completes on its
 * first update.
 */
using UnityEngine;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class EnableDisableHexMenuState : BaseState
    {

        [SerializeField]
        private bool m_Enable;

        [SerializeField]
        private HexMenuContextObject.ContextObjectType m_Type;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Applied before the base entry, so the change is in place by the time this becomes
            // the active step.
            HexMenuContextObject.SetObjectTypeEnabled(m_Type, m_Enable);
            
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Calling NextState before the base update makes no difference because the base update
            // is empty; calls after the first are ignored.
            NextState();
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

    }
}
