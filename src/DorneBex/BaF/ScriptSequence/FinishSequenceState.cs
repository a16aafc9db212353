/*
 * Closing state of a script sequence. On its first update it reports the controller as finished to
 * ScriptSequenceManager and calls NextState, and after that it does nothing. While it is active,
 * every interaction is refused.
 */
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class FinishSequenceState : BaseState
    {
        bool m_StateWasTriggered = false;

        public FinishSequenceState() { }

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
		}

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            // The flag makes the finish report and NextState run once, even though the state keeps
            // updating.
            if (m_StateWasTriggered)
            {
                return;
            }

            ScriptSequenceManager.ControllerFinished();
            NextState();
            m_StateWasTriggered = true;
        }

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);
		}

		/// <summary>
		/// This and both IsInteractionPossible overloads return false, so no input gets through.
		/// </summary>
		public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
		{
			return false;
		}
		public override bool IsInteractionPossible(InteractionType in_Type, InteractionData in_Data)
		{
			return false;
		}

		public override bool IsInteractionPossible(InteractionType in_Type)
		{
			return false;
		}
	}
}
