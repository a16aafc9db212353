/*
 * Starts the tutorial controller on the first resource update whose type is honeydew; updates of
 * any other resource type, whatever their amount, are ignored and leave the subscription in place.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;


namespace DorneBex.BaF.ScriptSequence{
    public class HoneyDewFirstCollectEvent : TutorialEvent{
		public HoneyDewFirstCollectEvent():base(){
			
		}

		protected override void Register(){
			Level.OnResourcesUpdated += OnResourceUpdated;
		}
		protected override void Unregister(){
			Level.OnResourcesUpdated -= OnResourceUpdated;
		}			

		void OnResourceUpdated(FieldResource.ResourceType in_Type, float in_Amount)
		{
			try{
				if (in_Type != FieldResource.ResourceType.HoneyDew)
				{
					return;
				}
				StartController();
			}
			catch (System.Exception ex){
				ExceptionHandler.HandleException	(ex);
			}
		}
	}
}
