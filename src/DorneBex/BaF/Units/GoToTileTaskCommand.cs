/*
 * Moves a unit to one chosen hex tile and then clears its FSM. Execute keeps the controller and,
 * if a target exists, GoToTarget pushes a GoToHexTileState on an emptied FSM. On arrival,
 * OnTileReached pops that state and calls Finished; StopTask ends the command the same way.
 * OnStateExit unhooks both handlers when the state exits.
 */
using System;
using UnityEngine;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Units {
	
	public class GoToTileTaskCommand : UnitAIController.TaskCommand {

		private HexTile m_TargetTile;

		private UnitAIController m_AIController;

		public GoToTileTaskCommand ( HexTile in_TargetTile ) : base () {
			m_TargetTile = in_TargetTile;
		}

		public override void Execute(UnitAIController in_AIController) {
			m_AIController = in_AIController;
			// With a null target the command returns right after this assignment and starts no
			// movement.
			m_AIController.isIdle = true;
            if (m_TargetTile == null) {
                return;
            }
            GoToTarget();
        }

        public override void Update () {
        }

        public override void StopTask()
        {
            Finished();
        }

        private void GoToTarget() {
			// No arrival radius is set here, unlike the hive delivery, so the movement state's own
			// default applies.
			GoToHexTileState targetTileState = m_AIController.gameObject.AddComponent<GoToHexTileState>();
            targetTileState.SetTargetHexTile(m_TargetTile);
            targetTileState.OnStateFinished += OnTileReached;
            targetTileState.OnStateExit += OnStateExit;
            m_AIController.FSM.Clear();
            m_AIController.FSM.PushState(targetTileState);
        }

        private void Finished () {
            m_AIController.FSM.Clear();
		}

        private void OnStateExit ( UnitAIFSMState in_State ) {
            try {
                in_State.OnStateExit -= OnStateExit;
                // The finish handler is removed as well, so a state that exits before arrival
                // cannot call OnTileReached afterwards.
                in_State.OnStateFinished -= OnTileReached;
            } catch ( Exception e ) {
                Utils.ExceptionHandler.HandleException (e);
            }
        }

        private void OnTileReached ( UnitAIFSMState in_State ) {
            try {
                in_State.OnStateFinished -= OnTileReached;
                // The state is popped before Finished clears the FSM, so it is out of the stack by
                // the time the stack is emptied.
                m_AIController.FSM.PopState();
                Finished();
            } catch ( Exception e ) {
                Utils.ExceptionHandler.HandleException (e);
            }
        }
    }
}
