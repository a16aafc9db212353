/*
 * Starts the tutorial controller when pollination of a neighbouring hex tile begins.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using System;


namespace DorneBex.BaF.ScriptSequence{
    public class FirstPollinateEvent : TutorialEvent{
		public FirstPollinateEvent():base(){
			
		}

		protected override void Register(){
			// With waiting off, if the running sequence is not interruptable,
			// ScriptSequenceManager drops this controller instead of queueing it, and the event is
			// not marked as triggered.
			m_WaitForInteruptable = false;
			PollinateNeighbor.OnPollinationStart -= OnPollinate;
			PollinateNeighbor.OnPollinationStart += OnPollinate;
		}
		protected override void Unregister(){
			PollinateNeighbor.OnPollinationStart -= OnPollinate;
		}			

		void OnPollinate(HexTile in_Hextile){
			try{
				StartController();
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}
	}
}
