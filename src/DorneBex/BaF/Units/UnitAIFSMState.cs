/*
 * Base for unit AI states that lets task commands observe them. OnExit raises OnStateExit and
 * Finish raises OnStateFinished, each passing the state so a handler can unsubscribe from it.
 * OnEnter caches the UnitAIController and StackFSM components on the same object.
 */
using DorneBex.Utils.FSM;
using UnityEngine;

namespace DorneBex.BaF.Units
{    
    [RequireComponent(typeof(UnitAIController))]
    public class UnitAIFSMState : FSMState
    {
        public delegate void DelegateStateExit(UnitAIFSMState in_State);
        public event DelegateStateExit OnStateExit;
        public delegate void DelegateStateFinished(UnitAIFSMState in_State);
        public event DelegateStateExit OnStateFinished;

        protected IUnitAIController m_AIController;
        protected bool m_IsActive;
        
        public UnitAIFSMState()
        {
        }

        public override void OnEnter()
        {
            m_AIController  = GetComponent<UnitAIController>();
            m_FSM           = GetComponent<DorneBex.Utils.FSM.StackFSM>();
            m_IsActive      = true;
        }

        public override void OnUpdate()
        {
            
        }

        public override void OnExit()
        {
            if ( OnStateExit != null )
            {
                OnStateExit(this);
            }

            m_IsActive = false;
        }
        
        /// <summary>
        /// Finish only raises the event and does not leave the FSM, which is why listeners such as
        /// the task commands pop the state themselves.
        /// </summary>
        public void Finish()
        {
            if ( OnStateFinished != null)
            {
                OnStateFinished(this);
            }
        }
    }
}
