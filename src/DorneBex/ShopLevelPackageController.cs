/*
 * Shows the level pack's price with thousands separators on every enable, and switches the entry
 * to its unlocked look if persistence says the pack is already unlocked. A purchase click opens a
 * confirmation dialog. Its OK result checks the HoneyDew balance, then either unlocks, deducts the
 * price and restyles the entry, or shows an OK-only warning. The only state is the serialized
 * scene references; ownership is read from PersistenceManager each time.
 */
using I2.Loc;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.UI;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Config;
using SuperSplines;
#pragma warning disable 168

namespace DorneBex
{
	public class ShopLevelPackageController : MonoBehaviour
	{
		[SerializeField] private Text m_PriceLabel;
		[SerializeField] private Text m_DescriptionLabel;
		[SerializeField] private LevelPackage m_LevelPackage;
		[SerializeField] private GameObject m_UnlockedBackground;
		[SerializeField] private GameObject m_UnlockButton;
		[SerializeField] private Color m_UnlockedDescriptionColor;

		private void OnEnable()
		{
			m_PriceLabel.text = MathUtils.GetNumberStringWithSeparators( m_LevelPackage.price );

			// Runs on every enable, so re-showing the shop restores the unlocked look without a
			// new purchase.
			if( PersistenceManager.IsLevelPackageUnlocked() )
			{
				Unlock();
			}
		}

		private void Update()
		{
		}

		private void ShowInsufficientHoneyDewMessage()
		{
			ModalDialogManager.Create( HandleInsufficientHoneyDewDialogResult, ButtonConfigType.Ok, ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message );
		}

		/// <summary>
		/// One-way change; nothing in this class restores the locked look.
		/// </summary>
		private void Unlock()
		{
			m_UnlockedBackground.SetActive( true );
			m_UnlockButton.SetActive( false );
			m_DescriptionLabel.color = m_UnlockedDescriptionColor;
		}


		public void HandlePurchaseButtonClicked()
		{
			GenericUnlockConfirmation genericUnlockConfirmation = ModalDialogManager.Create( ModalDialogType.GenericUnlockConfirmation, HandleUnlockConfirmationResult, ButtonConfigType.None, string.Empty ) as GenericUnlockConfirmation;
			genericUnlockConfirmation.Initialise( ScriptLocalization.LevelPacks.UnlockLevelPack, m_LevelPackage.price );
		}

		private void HandleUnlockConfirmationResult( ModalDialog in_Dialog, ModalDialogResult in_Result )
		{
			// Any result other than ConfirmOk leaves the balance and the pack untouched.
			if( in_Result == ModalDialogResult.Ok )
			{
				// An equal balance is enough: a balance of 500 against a price of 500 unlocks the
				// pack and leaves 0.
				if( PersistenceManager.GetHoneyDewAmount() >= m_LevelPackage.price )
				{
					PersistenceManager.UnlockLevelPackage();
					PersistenceManager.RemoveHoneyDew( m_LevelPackage.price );

					Unlock();
				}
				else
				{
					ShowInsufficientHoneyDewMessage();
				}
			}
		}

		private void HandleInsufficientHoneyDewDialogResult( ModalDialog in_Dialog, ModalDialogResult in_Result )
		{
		}
	}
}
