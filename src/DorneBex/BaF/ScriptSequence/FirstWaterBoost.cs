/*
 * Starts the tutorial controller when the level reports reaching a boost level.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence{
    public class FirstWaterBoost : TutorialEvent{

		public FirstWaterBoost():base(){
			// On the Desert level file this event can register again in later sessions, because
			// Init only skips registration for trigger-once events that are already persisted.
			if (Level.Instance().CurrentLevelFile.id == "Desert"){
				m_TriggerOnlyOnce = false;
			}
		}

		protected override void Register(){
			Level.OnBoostLevelReached -= OnBoostLevelReached;
			Level.OnBoostLevelReached += OnBoostLevelReached;
		}
		protected override void Unregister(){
			Level.OnBoostLevelReached -= OnBoostLevelReached;
		}			

		void OnBoostLevelReached()
		{
			try{
				StartController();
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}
	}
}
