/*
 * Drives a scripted sequence through an Animator whose state behaviours derive from BaseState.
 * Each state registers with SetActiveStateBehaviour and leaves through DeactivateState. When the
 * count of registered states drops to zero, the list is cleared and the Animator receives "Next",
 * or keeps it pending while paused. While states are registered, interaction queries combine every
 * state's verdict. A timed input block and a two-frame block after each step further restrict what
 * gets through. Static and instance events report whether the current step can be skipped or
 * interrupted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.UI;


namespace DorneBex.BaF.ScriptSequence
{
    [RequireComponent(typeof(Animator))]
    public class ScriptSequence : MonoBehaviour
    {
        public delegate void DelegateOnInteruptable();
        public delegate void DelegateOnScriptSequenceIsSkipable(bool in_Skipable);
        /// <summary>
        /// Raised with true when a skippable state registers and with false when no skippable state
        /// remains or the step ends. It is static, so listeners need no reference to the sequence.
        /// </summary>
        public static event DelegateOnScriptSequenceIsSkipable OnScriptSequenceIsSkipable;
        public event DelegateOnInteruptable OnInteruptable;
        /// <summary>
        /// Set by BlockForOneFrame. While true, every interaction query returns false, camera drags
        /// included.
        /// </summary>
        bool m_BlockOneFrame = false;

        RuntimeAnimatorController m_ScriptSequence;
        Animator m_Animator;
        /// <summary>
        /// Counts registered states still active. SetActiveStateBehaviour adds one, DeactivateState
        /// removes one, and SetBranchTrigger resets it to zero.
        /// </summary>
        int m_StateCounter = 0;
        /// <summary>
        /// m_SkipDialog carries into the next step only if DialogSkipped was reported during the
        /// current one.
        /// </summary>
        bool m_SkipDialog = false;
        bool m_WasDialogSkipped = false;

        /// <summary>
        /// Remembers a "Next" that was due while the Animator was disabled, so SetPause(false) can
        /// fire it.
        /// </summary>
        bool m_TriggerNextAfterPlay = false;
        [SerializeField]
        float m_BlockWhileTime = 0.25f;
        float m_BlockInputTime = 0.0f;
        List<BaseState> m_ActiveState = new List<BaseState>();
        public static bool m_StartTestRoutine = false;

        void Update()
        {
            if (m_BlockInputTime <= 0.0f)
                return;
            // Unscaled time keeps the block counting down even when the game's time scale is zero.
            m_BlockInputTime -= Time.unscaledDeltaTime;
        }

        public void SetPause(bool in_Pause)
        {
            if (in_Pause)
            {
                // Disabling the Animator stops state updates, so no state advances while paused.
                m_Animator.enabled = false;
            }
            else
            {
                m_Animator.enabled = true;
                if(m_TriggerNextAfterPlay)
                {
                    m_TriggerNextAfterPlay = false;
                    m_Animator.SetTrigger("Next");
                }
            }
        }

        public bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            if(m_BlockOneFrame)
                return false;
            if(m_ActiveState.Count == 0)
                return true;
            bool returnVal = true;
            for(int i = 0; i < m_ActiveState.Count;i++)
            {
                // Every registered state must accept. After the first refusal, && short-circuits
                // and the remaining states are not asked.
                returnVal = returnVal && m_ActiveState[i].ValidateInteraction(in_Type, in_Data);
            }
            // During the timed block only camera drags get through, and only if every state
            // allowed them. For example, a tap that all states accept is still refused for
            // m_BlockWhileTime seconds.
            if (m_BlockInputTime > 0.0f && returnVal)
                return in_Type == InteractionType.CameraDrag;
            return returnVal;
        }

        public bool IsInteractionPossible(InteractionType in_Type, InteractionData in_Data)
        {
            if(m_BlockOneFrame)
                return false;
            if(m_ActiveState.Count == 0)
                return true;
            bool returnVal = true;
            for(int i = 0; i < m_ActiveState.Count;i++)
            {
                returnVal = returnVal && m_ActiveState[i].IsInteractionPossible(in_Type, in_Data);
            }
            if (m_BlockInputTime > 0.0f && returnVal)
                return in_Type == InteractionType.CameraDrag;
            return returnVal;
        }

        public bool IsInteractionPossible(InteractionType in_Type)
        {
            if(m_BlockOneFrame)
                return false;
            if(m_ActiveState.Count == 0)
                return true;
            bool returnVal = true;
            for(int i = 0; i < m_ActiveState.Count;i++)
            {
                // This uses the same combination as above, for checks that carry no interaction
                // data.
                returnVal = returnVal && m_ActiveState[i].IsInteractionPossible(in_Type);
            }
            if (m_BlockInputTime > 0.0f && returnVal)
                return in_Type == InteractionType.CameraDrag;
            return returnVal;
        }

        public void SetScriptSequence(RuntimeAnimatorController in_Sequence)
        {
            // m_Animator is only assigned here. SetScriptSequence must therefore run before
            // SetPause, SetTrigger, SetBranchTrigger or DeactivateState use the Animator.
            if(m_Animator == null)
                m_Animator = GetComponent<Animator>();
            m_Animator.runtimeAnimatorController = in_Sequence;
        }

        public void SetActiveStateBehaviour(BaseState in_State)
        {
            // Only a skippable state announces itself on registration. A non-skippable one leaves
            // the last announcement in place.
            if (in_State.skipable)
            {
                if (OnScriptSequenceIsSkipable != null)
                    OnScriptSequenceIsSkipable(true);
            }
            m_StateCounter++;
            m_ActiveState.Add(in_State);
            in_State.SetScriptSequence(this);
        }

        public void SetBranchTrigger(string in_Trigger, bool in_FinishState = true)
        {
            // With in_FinishState, all current states are dropped before the branch trigger fires.
            // Each has its next trigger deactivated, the counter and list are reset, and queries
            // are refused for two frames. Without it, the trigger fires while the current states
            // stay registered.
            if (in_FinishState)
            {
                m_StateCounter = 0;
                for(int i = 0; i < m_ActiveState.Count; i++)
                {
                    if(m_ActiveState[i] != null)
                        m_ActiveState[i].DeactivateNextTrigger();
                }
                m_ActiveState.Clear();
                BlockForOneFrame();
            }

            m_Animator.SetTrigger(in_Trigger);
        }

        void BlockForOneFrame()
        {
            m_BlockOneFrame = true;
            StartCoroutine(BlockForOneFrameRoutine());
        }

        IEnumerator BlockForOneFrameRoutine()
        {
            // Two end-of-frame waits keep the block through the current frame and the next, so
            // queries are refused while the Animator moves to the new state.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            m_BlockOneFrame = false;
        }

        public void SetTrigger(string in_Trigger)
        {
            m_Animator.SetTrigger(in_Trigger);
        }

        public void BlockInputForAWhile()
        {
            m_BlockInputTime = m_BlockWhileTime;
        }

        public void DeactivateState(BaseState in_State)
        {
            bool isSkipable = false;
            // Skippability is recomputed from the states still listed. That includes in_State,
            // since it is not removed from the list here.
            for (int i = 0; i < m_ActiveState.Count; i++)
            {
                if (m_ActiveState[i].skipable)
                    isSkipable = true;
            }
            if (!isSkipable)
            {
                if (OnScriptSequenceIsSkipable != null)
                    OnScriptSequenceIsSkipable(isSkipable);
            }
            // Reaching zero ends the step. For example, with two states active, the first exit
            // only brings the counter to 1 and nothing advances.
            m_StateCounter--;
            if (m_StateCounter == 0)
            {
                if (OnScriptSequenceIsSkipable != null)
                    OnScriptSequenceIsSkipable(false);
                
                m_ActiveState.Clear();
                BlockForOneFrame();

                //Notify interuptable
                if(OnInteruptable != null)
                    StartCoroutine(CheckInteruptable());
                
                // Either way the reported flag is reset, so each step starts with no skip
                // reported.
                if (!m_WasDialogSkipped)
                    m_SkipDialog = false;
                m_WasDialogSkipped = false;
                // While paused, "Next" is deferred until SetPause(false) fires it.
                if (m_Animator.enabled)
                {
                    m_Animator.SetTrigger("Next");
                }
                else
                    m_TriggerNextAfterPlay = true;
            }
            // A negative count is only logged and is left as it is.
            if (m_StateCounter < 0)
                Debug.LogError("Invalid state counter by state " + in_State.GetType().Name);
        }

        IEnumerator CheckInteruptable()
        {
            // The 0.1 s delay means the check sees the states registered after "Next" was
            // processed. OnInteruptable then fires only if that new step allows interruption.
            yield return new WaitForSeconds(0.1f);
            if(OnInteruptable != null && IsCurrentlyInteruptable())
                OnInteruptable();
        }

        public bool IsCurrentlyInteruptable()
        {
            // An empty list returns true before cinema mode is checked, so cinema mode only blocks
            // while states are registered.
            if(m_ActiveState.Count == 0)
                return true;
            bool returnVal = true;
            foreach (BaseState state in m_ActiveState)
            {
                // Every registered state must be interruptible for the step to be interruptible.
                returnVal &= state.IsInteruptable();
            }
            //Check CinemaMode
            if (CinemaModeController.IsEnabled())
                return false;
            return returnVal;
        }

        public bool IsInputBlocked()
        {
            // Reflects only the timed block from BlockInputForAWhile, not the two-frame block.
            return m_BlockInputTime > 0.0f;
        }

        public void DialogSkipped()
        {
            m_WasDialogSkipped = true;
        }

        public void SkipDialog()
        {
            m_SkipDialog = true;
        }

        /// <summary>
        /// Set by SkipDialog and cleared at the end of a step unless DialogSkipped was called
        /// during it.
        /// </summary>
        public bool skipDialog {
            get {
                return m_SkipDialog;
            }
        }
    }
}
