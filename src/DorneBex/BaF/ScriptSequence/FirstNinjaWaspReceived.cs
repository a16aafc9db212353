/*
 * Grants one black ninja wasp premium item the first time level 14 is loaded, and marks this
 * tutorial event as triggered in persistence so the grant happens once. No controller is played;
 * the check runs directly inside Register whenever a level instance exists.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;

namespace DorneBex.BaF.ScriptSequence{
    public class FirstNinjaWaspReceived : TutorialEvent{
		public FirstNinjaWaspReceived():base(){
			
		}

		protected override void Register(){
			if (Level.Instance() != null){
				HandleLevelWasLoaded();
			}
		}

		protected override void Unregister(){
		}
		void HandleLevelWasLoaded(){
			try{
				if (Level.Instance().CurrentLevelFile.levelNumber == 14 && !PersistenceManager.WasTutorialEventTriggered(TutorialEventType.FirstNinjaWaspReceived)){
					PersistenceManager.SetTutorialEventTriggered(TutorialEventType.FirstNinjaWaspReceived, true);
					PersistenceManager.AddPremiumItems(PremiumItemType.BlackNinjaWasp, 1);
				}
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException(ex);
			}
		}
	}
}
