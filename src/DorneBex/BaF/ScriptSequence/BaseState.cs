/*
 * Base behaviour for steps of an Animator-driven script sequence. On entry a step registers itself
 * as the sequence's active step and clears the Next trigger. A step finishes by calling NextState,
 * which tells the owning ScriptSequence to deactivate it. A per-entry flag lets that report happen
 * at most once, so subclasses may call NextState early and the later call from OnStateExit stays
 * harmless. The owning sequence must be assigned through SetScriptSequence, otherwise NextState
 * does nothing.
 */
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class BaseState : StateMachineBehaviour
    {
        /************************************************************
          			PUBLIC ATTRIBUTES
        ************************************************************/

        #region PUBLIC ATTRIBUTES

        public bool skipable
        {
            // A step can be skipped only while its subclass allows it and it has not yet reported
            // completion or been blocked by DeactivateNextTrigger.
            get { return m_SkipAble && !m_WasTriggered; }
        }

        #endregion PUBLIC ATTRIBUTES

        /************************************************************
          			PROTECTED ATTRIBUTES
        ************************************************************/

        #region PROTECTED ATTRIBUTES

        protected ScriptSequence m_ScriptSequence;

        protected bool m_SkipAble;

        /// <summary>
        /// Defaults to true; subclasses may clear it so that IsInteruptable reports the step as not
        /// interruptable.
        /// </summary>
        protected bool m_IsInteruptable = true;

        #endregion PROTECTED ATTRIBUTES

        /************************************************************
          			PRIVATE ATTRIBUTES
        ************************************************************/

        #region PRIVATE ATTRIBUTES

        private Animator m_Animator;

        private bool m_WasTriggered;

        #endregion PRIVATE ATTRIBUTES

        /************************************************************
          			STATE MACHINE BEHAVIOUR IMPLEMENTATION
        ************************************************************/

        #region STATE MACHINE BEHAVIOUR IMPLEMENTATION

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Looks up the ScriptSequence component on the Animator's GameObject, so the animator
            // must sit on the same object as the sequence.
            animator.GetComponent<ScriptSequence>().SetActiveStateBehaviour(this);

            m_Animator = animator;

            // Clears a Next trigger set earlier so it cannot push the machine straight past this
            // state. The completion flag is reset because Unity reuses this behaviour instance
            // each time the state is entered again.
            animator.ResetTrigger("Next");
            m_WasTriggered = false;

            // While the step is active, disabling the script manager runs the same exit logic.
            // Remove-then-add keeps a single subscription across re-entries.
            ScriptSequenceManager.OnScriptManagerDisabled -= OnStateExit;
            ScriptSequenceManager.OnScriptManagerDisabled += OnStateExit;
        }


        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // HACK Unity5.6 ScriptableObjectSingleton (like ScriptSequenceManager) does not initialize in editor when SinglePlayer window is closed.
            // But this function is still executed. Check if object is not null but destroyed.
            if (this == null) return;

            ScriptSequenceManager.OnScriptManagerDisabled -= OnStateExit;

            NextState();
        }

        #endregion STATE MACHINE BEHAVIOUR IMPLEMENTATION

        /************************************************************
          			PUBLIC FUNCTIONS: INTERACTION
        ************************************************************/

        #region PUBLIC FUNCTIONS: INTERACTION

        public void DeactivateNextTrigger()
        {
            // Marks the step as already completed, so later NextState calls, including the one
            // from OnStateExit, no longer reach the sequence, and skipable turns false.
            m_WasTriggered = true;
        }


        public void SetScriptSequence(ScriptSequence in_Sequence)
        {
            m_ScriptSequence = in_Sequence;
        }


        /// <summary>
        /// These default hooks accept every interaction; states that restrict input override them.
        /// </summary>
        public virtual bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            return true;
        }


        public bool IsInteruptable()
        {
            return m_IsInteruptable;
        }


        public virtual bool IsInteractionPossible(InteractionType in_Type, InteractionData in_Data)
        {
            return true;
        }

        public virtual bool IsInteractionPossible(InteractionType in_Type)
        {
            return true;
        }

        #endregion PUBLIC FUNCTIONS: INTERACTION

        /************************************************************
          			PROTECTED FUNCTIONS
        ************************************************************/

        #region PROTECTED FUNCTIONS

        protected void NextState()
        {
            // HACK Unity5.6 ScriptableObjectSingleton (like ScriptSequenceManager) does not initialize in editor when SinglePlayer window is closed.
            // But this function is still executed. Check if object is not null but destroyed.
            if (this == null || m_ScriptSequence == null)
            {
                return;
            }
            // Ensures DeactivateState runs once per entry. For example, a state that calls
            // NextState in OnStateEnter and later exits reaches the sequence only on the first
            // call.
            if (m_WasTriggered)
            {
                return;
            }

            m_WasTriggered = true;

            m_ScriptSequence.DeactivateState(this);
        }

        #endregion PROTECTED FUNCTIONS
    }
}
