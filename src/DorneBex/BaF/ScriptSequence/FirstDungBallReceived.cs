/*
 * Grants one dung beetle ball premium item the first time level 8 is loaded, and records the grant
 * as this tutorial event so it never repeats. No controller is played; the check runs once,
 * directly from Register.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;

namespace DorneBex.BaF.ScriptSequence{
    public class FirstDungBallReceived : TutorialEvent {

		public FirstDungBallReceived():base(){
			
		}

		protected override void Register(){
			if (Level.Instance() != null){
				HandleLevelWasLoaded();
			}
		}

		/// <summary>
		/// Empty because Register subscribes to nothing.
		/// </summary>
		protected override void Unregister(){
		}
		void HandleLevelWasLoaded(){
			try{
				if (Level.Instance().CurrentLevelFile.levelNumber == 8 && !PersistenceManager.WasTutorialEventTriggered(TutorialEventType.FirstDungBallReceived)){
					PersistenceManager.SetTutorialEventTriggered(TutorialEventType.FirstDungBallReceived, true);
					PersistenceManager.AddPremiumItems(PremiumItemType.DungBeetleBall, 1);
				}
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException(ex);
			}
		}
	}
}
