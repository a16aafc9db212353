/*
 * Sequence step that opens the character dialog, places a character on one side, shows it and
 * completes immediately.
 */
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class CharacterDialogShowState : BaseState  
    {
        [SerializeField]
        private CharacterConfig m_Character;

        [SerializeField]
        private CharacterDialog.Side m_Side;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            m_SkipAble = true;
            // The dialog is opened and shown whether or not dialog skipping is on; when it is on,
            // the sequence is also told the dialog was skipped. m_ScriptSequence is dereferenced
            // here, so it must be assigned before entry.
            if (!m_ScriptSequence.skipDialog)
            {
                CharacterDialog.StartDialog();
                CharacterDialog.SetCharacter(m_Side, m_Character);
                CharacterDialog.Show(m_Side);
            }
            else
            {
                CharacterDialog.StartDialog();
                CharacterDialog.SetCharacter(m_Side, m_Character);
                CharacterDialog.Show(m_Side);

                m_ScriptSequence.DialogSkipped();
            }

            NextState();
        }


        public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            return true;
        }
    }
}
