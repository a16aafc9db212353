/*
 * Base for states that a StackFSM on the same object drives, entering on reaching the stack top,
 * updating each frame there, exiting when covered or popped.
 */
using UnityEngine;

namespace DorneBex.Utils.FSM
{
    [RequireComponent(typeof(StackFSM))]
    public abstract class FSMState : MonoBehaviour
    {
        protected StackFSM m_FSM;

        /// <summary>
        /// Set only in Start, so m_FSM is still null in an OnEnter that StackFSM calls straight
        /// after AddComponent.
        /// </summary>
        private void Start() { m_FSM = GetComponent<StackFSM>(); }

        public abstract void OnEnter();
        public abstract void OnUpdate();
        public abstract void OnExit();
    }
}
