/*
 * Plain idle state: it resets the Idle, Collect and Fly animator triggers on entry and exit and
 * sets Idle on entry.
 */
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
    public class IdleState : UnitAIFSMState
    {
        public IdleState()
            : base()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();
			m_AIController.animator.ResetTrigger("Idle");
			m_AIController.animator.ResetTrigger("Collect");
			m_AIController.animator.ResetTrigger("Fly");
			m_AIController.animator.SetTrigger("Idle");
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnExit()
        {
			// Resetting on exit also stops a still-pending Idle trigger from firing after the next
			// state sets its own.
			m_AIController.animator.ResetTrigger("Idle");
			m_AIController.animator.ResetTrigger("Collect");
			m_AIController.animator.ResetTrigger("Fly");
			base.OnExit();
        }
    }
}
