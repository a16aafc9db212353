/*
 * Starts the tutorial controller the first time a worker bee reports entering a cage; because
 * waiting is disabled, the controller is dropped rather than queued if the running sequence cannot
 * be interrupted.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence{
    public class FirstBeeInCageTutorialEvent:TutorialEvent{
		public FirstBeeInCageTutorialEvent():base(){
			
		}

		protected override void Register(){
			m_WaitForInteruptable = false;
			// Removing first keeps a repeated Register from adding a second handler.
			WorkerBee.OnBeeInCage -= OnBeeInCage;
			WorkerBee.OnBeeInCage += OnBeeInCage;
		}

		protected override void Unregister(){
			WorkerBee.OnBeeInCage -= OnBeeInCage;
		}

		void OnBeeInCage(WorkerBee in_Worker){
			try{
				StartController();
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}
	}
}
