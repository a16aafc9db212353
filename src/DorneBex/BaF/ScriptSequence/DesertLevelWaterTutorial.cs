/*
 * Starts this tutorial's controller when the first wave of the Desert level completes; the
 * wave-completed event is only subscribed while the current level is named Desert.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence{
    public class DesertLevelWaterTutorial : TutorialEvent {

		public DesertLevelWaterTutorial():base(){
			// Cleared so that Init still registers this event after persistence marks it as
			// triggered.
			m_TriggerOnlyOnce =false;
		}

		protected override void Register(){
			if (Level.Instance().name == "Desert"){
				Level.OnWaveCompleted -= OnWaveCompleted;
				Level.OnWaveCompleted += OnWaveCompleted;
			}
		}

		protected override void Unregister(){
			Level.OnWaveCompleted -= OnWaveCompleted;
		}

		void OnWaveCompleted(int in_WaveCount){
			try{
				if (in_WaveCount == 1){
					StartController();
				}
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}
	}
}
