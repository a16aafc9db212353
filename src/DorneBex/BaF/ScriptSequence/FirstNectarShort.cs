/*
 * Starts the tutorial controller when the nectar shortage raises its low-nectar warning;
 * StartController detaches the handler after the first warning.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence{
    public class FirstNectarShort : TutorialEvent {
		public FirstNectarShort():base(){
			
		}

		protected override void Register(){
			// Removing first prevents a duplicate handler.
			NectarShortage.OnLowNectarWarningStarted -= OnNectarShort;
			NectarShortage.OnLowNectarWarningStarted += OnNectarShort;
		}

		protected override void Unregister(){
			NectarShortage.OnLowNectarWarningStarted -= OnNectarShort;
		}

		void OnNectarShort(){
			try{
				StartController();
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}
	}
}
