/*
 * Hex-menu button that sells the selected tower after the player confirms. Execute validates the
 * interaction and opens a destroy-tower dialog, and the sale happens only in the dialog callback.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.BaF.UnityServices;
using DorneBex.BaF.ScriptSequence;

namespace DorneBex.BaF.UI
{
	public class SellButton : HexMenuButton
	{	
		//-------------
		// Interface
		//-------------
		public override bool Initialise() 
		{
			return base.Initialise();
		}
		
		public override void Execute() 
		{
			InteractionData interactionData = new InteractionData();
			interactionData.unitType = parentMenu.contextObject.GetComponent<Building>().unitType;

			if (ValidateInteraktion(InteractionType.SellButton, interactionData) == false)
				return;

			base.Execute();

			// Nothing is sold here. OnModalDialogResult receives the player's choice later.
			ModalDialogManager.Create(ModalDialogType.DestroyTower, OnModalDialogResult);
		}
		
		public override bool RequirementsMet()
		{
			return true;		
		}

		private void OnModalDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			try
			{
				// Any result other than Yes leaves the tower untouched.
				if(in_Result == ModalDialogResult.Yes)
				{
					// Sell the tower
					Unit selectedUnit = parentMenu.contextObject.GetComponent<Unit>();
					
					if (selectedUnit != null)
					{		
						// The unit's AI controller is reset before the level sells the unit.
						selectedUnit.AIController.Reset();
						Level.Instance().SellUnit(selectedUnit);
					}
				}
			}
			catch(System.Exception ex)
			{
				Utils.ExceptionHandler.HandleException(ex);
			}
		}
	}
}
