/*
 * Hands one task command to the AI controller on entry, chosen by the serialized type; the only
 * type, mothTaskCommand, executes a new MothTaskCommand. Update and exit add nothing to the base
 * state.
 */
using UnityEngine;


namespace DorneBex.BaF.Units
{
	public class StartTaskCommandState : UnitAIFSMState
	{
		public enum TaskCommandType
		{
			mothTaskCommand,
		}

		[SerializeField] private TaskCommandType m_Type;


		public StartTaskCommandState () :
			base ()
		{

		}


		public override void OnEnter ()
		{
			base.OnEnter ();
			switch ( m_Type )
			{
			case TaskCommandType.mothTaskCommand:
				m_AIController.ExecuteTaskCommand (new MothTaskCommand ());
				break;
			}
		}	
			
		public override void OnUpdate ()
		{
			base.OnUpdate ();
		}

		public override void OnExit ()
		{
			base.OnExit ();
		}
	}
}
