/*
 * Sequence step that enables or disables the scorpion or upgrade button of the hex menu through a
 * static flag, and completes on its first update.
 */
using UnityEngine;

using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class EnableDisableHexMenuButton : BaseState
    {
        [SerializeField]
        private bool m_Enable;

        [SerializeField]
        private ButtonType m_Type;

        public enum ButtonType
        {
            scorpionButton,
            upgradeButton
        }


        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // isActivated is a static member, so the setting is class-wide and stays in place
            // after the step ends.
            switch(m_Type)
            {
                case ButtonType.upgradeButton:
                    UpgradeTowerButton.isActivated = m_Enable;
                    break;
                case ButtonType.scorpionButton:
                    ScorpionButton.isActivated = m_Enable;
                    break;
                default:
                    break;
            }
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }


        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            base.OnStateUpdate(animator, stateInfo, layerIndex);

            // Completion waits for the first update rather than happening on entry; later updates
            // no longer reach the sequence.
            NextState();
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }
    }
}
