using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DorneBex.BaF.Premium;
using DorneBex.BaF.Config;
using DorneBex.Utils;

using I2.Loc;

namespace DorneBex.BaF.UI
{
	// =================================================================================================
	// Handles User-Interface functionality related to an item available within the premium shop.
	// =================================================================================================
	public class PremiumItemController : AbstractShopItemController
    {
		// Properties ======================

		[SerializeField] private Text m_AmountLabel; // amount of items within a package (e.g. 3x)

		[SerializeField] private PremiumItemPackage m_ItemPackage;		// section related


		#region INIT

		/// <summary>
		/// Initialise UI controller according to current items data.
		/// </summary>
		protected override void Initialise()
		{
			m_PriceLabel.text 		= m_ItemPackage.price.ToString();
			m_DescriptionLabel.text = m_ItemPackage.itemName;
			m_AmountLabel.text 	  	= m_ItemPackage.amount.ToString() + "x";
        }

		#endregion

		#region HELPERS

		/// <summary>
		/// Show insufficient honeydew message and redirect towards store.
		/// </summary>
		/// <returns>The insufficient honey dew message.</returns>
		/// <param name="in_Delay">In_ delay.</param>
		IEnumerator ShowInsufficientHoneyDewMessage( float in_Delay )
		{
			// wait for purchase pop-up to close
			yield return StartCoroutine( TimeUtils.WaitForSecondsUnscaled( in_Delay ) );

			ModalDialogManager.Create( new ModalDialog.DelegateModalDialogResult( OnInsufficientHoneyDewDialogResult ), ButtonConfigType.Ok, 
					ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message );
		}

		
		#endregion // HELPERS
		#region EVENT HANDLERS

		/// <summary>
		/// User confirms purchase action within confirmation dialog
		/// </summary>
		/// <param name="in_Dialog">buying dialog</param>
		/// <param name="in_Result">dialog result</param>
		void OnConfirmationDialogResult( ModalDialog in_Dialog, ModalDialogResult in_Result )
		{
			// confirmed transaction
			if ( in_Result == ModalDialogResult.Yes )
			{
				// some logic that checks is the user has available HoneyDew
				if ( !PremiumPurchaseManager.PurchasePremiumItemPackage( m_ItemPackage ) )
				{
					Debug.Log( "Not enough honey dew!" );
					ModalDialogManager.Create( new ModalDialog.DelegateModalDialogResult( OnInsufficientHoneyDewDialogResult ), ButtonConfigType.Ok, 
						ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message );
				}
			}
		}

		void OnInsufficientHoneyDewDialogResult( ModalDialog in_Dialog, ModalDialogResult in_Result )
		{
		}

		/// <summary>
		/// Button clicked and corresponding event handler is called
		/// </summary>
		public override void OnClicked()
		{
			ItemPurchaseConfirmation dialog = ModalDialogManager.Create( ModalDialogType.ItemPurchaseConfirmation, 
				new ModalDialog.DelegateModalDialogResult( OnConfirmationDialogResult ), 
				ButtonConfigType.None, 
				string.Empty ) as ItemPurchaseConfirmation;

			dialog.itemData = m_ItemPackage;
		}

		#endregion
	}
}
