/*
 * Starts the tutorial controller when a tower of the heavy-tower unit type is mounted; mounts of
 * other tower types are ignored and leave the handler subscribed.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence{
    public class FirstHeavyTower : TutorialEvent {

		public FirstHeavyTower():base(){
			
		}

		protected override void Register(){
			Tower.OnTowerMounted -= OnTowerMount;
			Tower.OnTowerMounted += OnTowerMount;
		}
		protected override void Unregister(){
			Tower.OnTowerMounted -= OnTowerMount;
		}			

		void OnTowerMount(Tower in_Tower){
			try{
				if (in_Tower.unitType == UnitManager.UnitType.HeavyTower){
					StartController();
				}
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}
	}
}
