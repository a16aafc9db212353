/*
 * Completes the level once, then asks to advance the sequence on every update while the state is
 * active.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.Utils;


namespace DorneBex.BaF.ScriptSequence
{
    public class WinLevelState : BaseState
    {
        bool m_LevelCompleted;
        /// <summary>
        /// This value is passed straight to LevelCompleted. The field is public, so each state
        /// asset can set it in the editor.
        /// </summary>
        public bool m_FireLevelCompletedEvent = true;
        public WinLevelState()
        {
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            // The flag makes LevelCompleted run once per instance even while the state keeps
            // updating. It is never reset, so re-entering the same instance does not complete the
            // level again.
            if(!m_LevelCompleted)
            {
                m_LevelCompleted = true;
                Level.Instance().LevelCompleted(m_FireLevelCompletedEvent);
            }
            NextState();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }
    }
}
