/*
 * Base for per-frame unit AI tasks: Update calls OnUpdate only between StartTask and CancelTask,
 * and StartTask runs OnStart before the first update. CancelTask only clears the flag and does not
 * call OnExit.
 */
using UnityEngine;

namespace DorneBex.BaF.Units{
	public class AITask : MonoBehaviour {
		protected bool m_IsStarted = false;

		protected IUnitAIController m_AIController = null;

		void Update(){
			if (m_IsStarted){
				OnUpdate();
			}
		}

		public void StartTask(){
			OnStart();
			m_IsStarted = true;
		}

		public void CancelTask(){
			m_IsStarted = false;
		}

		protected virtual void OnStart(){
		}
		protected virtual void OnUpdate(){
		
		}
		protected virtual void OnExit(){
		
		}

		public bool IsTaskComplete(){
			return false;
		}

		public void SetAIController(IUnitAIController in_AIController){
			m_AIController = in_AIController;
		}
	}
}
