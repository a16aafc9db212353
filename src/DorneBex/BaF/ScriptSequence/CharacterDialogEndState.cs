/*
 * Sequence step that closes the character dialog and completes immediately on entry.
 */
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class CharacterDialogEndState : BaseState
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_SkipAble = true;

            CharacterDialog.EndDialog();

            // The base entry must run before NextState, because it clears the completion flag that
            // NextState sets.
            base.OnStateEnter(animator, stateInfo, layerIndex);

            NextState();
        }


        public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            return true;
        }
    }
}
