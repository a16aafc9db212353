using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class CharacterDialogTalkState : BaseState     
    {
        [SerializeField]
        private CharacterConfig m_Character;

        [SerializeField]
        private CharacterDialog.Side m_Side;

        [SerializeField]
        private string m_Text;

        [SerializeField]
        private bool m_TextIsLocaKey;

        [SerializeField]
        private bool m_HideAfterTalk;
		

		private bool m_Skipped;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_SkipAble = true;

            base.OnStateEnter(animator, stateInfo, layerIndex);

            m_IsInteruptable = false;

            if (!m_ScriptSequence.skipDialog)
            {
                CharacterDialog.SetCharacter(m_Side, m_Character);
                string text = m_TextIsLocaKey ? I2.Loc.LocalizationManager.GetTermTranslation(m_Text) : m_Text;
                CharacterDialog.Talk(m_Side, text);

                CharacterDialog.OnTalkEnded -= OnTalkEnded;
                CharacterDialog.OnTalkEnded += OnTalkEnded;
            }
            else
            {
                m_ScriptSequence.DialogSkipped();

				m_Skipped = true;

                if (m_HideAfterTalk)
                {
                    CharacterDialog.Hide(m_Side);
                }

                NextState();
            }
        }


        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // HACK Unity5.6 ScriptableObjectSingleton (like ScriptSequenceManager) does not initialize in editor when SinglePlayer window is closed.
            // But this function is still executed. Check if object is not null but destroyed.
            if (this == null) return;
			if (!m_Skipped && m_ScriptSequence.skipDialog)
            {
                m_ScriptSequence.DialogSkipped();

                m_Skipped = true;

				CharacterDialog.OnTalkEnded -= OnTalkEnded;
                CharacterDialog.EndTalk(m_Side);
			
				if (m_HideAfterTalk)
				{
					CharacterDialog.Hide(m_Side);
				}
                
                NextState();
            }
            
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // HACK Unity5.6 ScriptableObjectSingleton (like ScriptSequenceManager) does not initialize in editor when SinglePlayer window is closed.
            // But this function is still executed. Check if object is not null but destroyed.
            if (this == null) return;

            base.OnStateExit(animator, stateInfo, layerIndex);

            CharacterDialog.OnTalkEnded -= OnTalkEnded;
        }


        public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            return true;
        }


        public void OnTalkEnded(CharacterDialog.Side in_Side)
        {	
            CharacterDialog.OnTalkEnded -= OnTalkEnded;
			
			if (m_HideAfterTalk)
			{
				CharacterDialog.Hide(m_Side);
			}

            NextState();
        }
    }
}
