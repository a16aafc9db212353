using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DorneBex.Utils.FSM
{
    public class StackFSM : MonoBehaviour
    {
        // Parameters
        [SerializeField] private FSMState m_DefaultState; // Initial state

        // Variables
        [SerializeField] private FSMState m_CurrentState;
        private Stack<FSMState> m_StateStack = new Stack<FSMState>(); // FSM Stack

        // Push the default state if the stack is empty
        private void OnEnable()
        {
            if (m_StateStack.Count == 0)
                PushState(m_DefaultState);
        }

        // Update the current state behavior
        private void Update()
        {
            m_CurrentState = GetCurrentState();
            if (m_CurrentState != null)
                m_CurrentState.OnUpdate();
        }

        // Push a new state to the top of the stack
        public void PushState<T>() where T : FSMState
        {
            PushState(gameObject.AddComponent<T>());
        }
        public void PushState(FSMState in_State)
        {
            // State stack empty? push default state
            if (m_StateStack.Count == 0 && in_State != m_DefaultState)
                m_StateStack.Push(m_DefaultState);

            // Make sure that the state isn't already in the stack and push the new state
            if (!m_StateStack.Contains(in_State) && in_State != null)
            {
                if (GetCurrentState() != null)
                    GetCurrentState().OnExit();

                m_StateStack.Push(in_State);
                in_State.OnEnter();
            }
        }

        // Pop the state at top of the stack
        public void PopState()
        {
            // We don't want a unmanaged stack, check if there is more than one state in it
            if (m_StateStack.Count > 1)
            {
                FSMState OldState = m_StateStack.Pop();

                if (OldState != null)
                {
                    OldState.OnExit();
                    Destroy(OldState);
                }

                if (GetCurrentState() != null)
                    GetCurrentState().OnEnter();
            }
        }

        // Clear the stack
        public void Clear()
        {
            while (m_StateStack.Count > 1)
            {
                if (m_StateStack.Peek() != m_DefaultState)
                {
                    FSMState State = m_StateStack.Pop();
                    State.OnExit();
                    Destroy(State);
                }
            }
        }

        // Call only when you want to destroy the stack
        public void DestroyStack()
        {
            Clear();
            if (m_StateStack != null && m_StateStack.Count > 0)
            {
                FSMState LastState = m_StateStack.Pop();
                LastState.OnExit();
            }
        }

        // Returns the current state (only peeks, no changes)
        public FSMState GetCurrentState()
        {
            if (m_StateStack.Count != 0)
                return m_StateStack.Peek();
            else
                return null;
        }

        // Get how many states are on the stack
        public int GetNumberOfStatesOnStack()
        {
            return m_StateStack.Count;
        }
    }
}
