/*
 * Attacker AI state whose enter, update and exit steps pass straight through to UnitAIFSMState.
 */
using UnityEngine;
using DorneBex.BaF.Units.Steering;

namespace DorneBex.BaF.Units{
	public class AttackerState : UnitAIFSMState {

		
		public AttackerState():base(){
		}

		public override void OnEnter(){
			base.OnEnter();
		}
		public override void OnUpdate(){
			base.OnUpdate();

		}
		public override void OnExit(){
			base.OnExit();
		}

		void Attack(Unit in_Unit){

		}
	}
}
