/*
 * Starts the tutorial controller when the nectar shortage reports that starvation has begun;
 * StartController then unsubscribes, so later starvation events are ignored.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence{
    public class FirstNectarEmpty : TutorialEvent{
		public FirstNectarEmpty():base(){
			
		}

		protected override void Register(){
			// Remove-then-add keeps exactly one subscription if Register runs twice.
			NectarShortage.OnStarvationStarted -= OnStarvationStart;
			NectarShortage.OnStarvationStarted += OnStarvationStart;
		}

		protected override void Unregister(){
			NectarShortage.OnStarvationStarted -= OnStarvationStart;
		}

		void OnStarvationStart(){
			try{
				StartController();
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException( ex);
			}
		}
	}
}
