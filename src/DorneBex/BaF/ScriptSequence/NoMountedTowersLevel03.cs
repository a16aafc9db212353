/*
 * On level 3 only, checks at the first wave start whether any tower in the scene is still
 * unmounted, and if so starts the hint controller. The handler detaches itself on that first wave,
 * so later waves are never checked.
 */
using UnityEngine;
using System;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence{
	public class NoMountedTowersLevel03:TutorialEvent{
		public NoMountedTowersLevel03():base(){
			// Not trigger-once, so the hint can register again in each level-3 session.
			m_TriggerOnlyOnce = false;
		}
		
		protected override void Register(){		
			if (Level.Instance().currentLevelNumber != 3){
				return;
			}
			Level.OnWaveStarted -= HandleWaveStarted;
			Level.OnWaveStarted += HandleWaveStarted;
		}
		
		protected override void Unregister(){
			Level.OnWaveStarted -= HandleWaveStarted;
		}

		void HandleWaveStarted(int in_Index){
			bool t_NotMounted = true;
			Level.OnWaveStarted -= HandleWaveStarted;
			Tower[] t_Towers = UnityEngine.Object.FindObjectsOfType<Tower>();
			bool t_HasNotMountedTowers = false;
			for (int i = 0; i < t_Towers.Length; i++){
				if ( !t_Towers[i].isMounted){
					t_HasNotMountedTowers |= t_NotMounted;
				}
			}
			if (t_HasNotMountedTowers){
				StartController();
			}
		}
	}
}
