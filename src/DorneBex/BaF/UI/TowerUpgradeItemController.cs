/*
 * Drives one tower-upgrade card. Initialise loads the upgrade item and unit attributes, fills the
 * icon, price, caption and time, and picks a locked or unlocked state from the tower's unlock flag
 * and any research countdown. After that, the card starts or skips research through confirmation
 * dialogs and follows PremiumPurchaseManager events: it refreshes the remaining time on updates,
 * changes state when its own countdown finishes or is skipped, and enables or disables its start
 * button as other tower-upgrade research ends or begins. Event subscriptions last from OnEnable to
 * OnDisable.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.BaF.Units;
using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;

using DorneBex.Utils;
using static DorneBex.Utils.SystemTime;

using I2.Loc;


namespace DorneBex.BaF.UI
{
	public class TowerUpgradeItemController : MonoBehaviour 
	{
		[SerializeField]
		private Text    m_UnlockPriceLabel;
		[SerializeField]
		private Text    m_TotalTimeLabel;
		[SerializeField]
		private Text    m_SkipPriceLabel;
		[SerializeField]
		private Text    m_RemainingTimeLabel;
		[SerializeField]
		private Text    m_UpgradeCaption;
		[SerializeField]
		private Image   m_Image;
		[SerializeField]
		private Image   m_LockedImage;
		[SerializeField]
		private Button  m_StartResearchButton;
		[SerializeField]
		private Button  m_SkipResearchButton;

		[SerializeField]
		private GameObject   m_BaseTowerLockedContent;
		[SerializeField]
		private GameObject   m_BaseTowerUnlockedContent;

		[SerializeField]
		private Color        m_TotalLockColor;

        [SerializeField]
        private float       m_MaxPreviewImageSize = 286.0f;

		private UnitManager.UnitType    m_UnitType;
		/// <summary>
		/// Upgrade item from the premium item database; its id is what countdown events are matched
		/// against.
		/// </summary>
		private TowerUpgradeItem 		m_UpgradeData;
		private int 				    m_UnlockPrice;
		/// <summary>
		/// Research countdown for this upgrade, or null when the manager has none. It is set in
		/// Initialise and after research starts, and cleared when it finishes.
		/// </summary>
		private Countdown               m_ResearchCountdown;
		private bool                    m_Unlocked = true;


		private void OnEnable()
		{
			// Each handler is removed before it is added, so repeated enables never register it
			// twice. The finished and skipped events share one handler.
			PersistenceManager.OnHoneyDewAmountChanged -= OnHoneyDewAmountChanged;
			PersistenceManager.OnHoneyDewAmountChanged += OnHoneyDewAmountChanged;

            PremiumPurchaseManager.OnResearchCountdownFinished -= HandleResearchCountdownFinished;
            PremiumPurchaseManager.OnResearchCountdownFinished += HandleResearchCountdownFinished;

            PremiumPurchaseManager.OnResearchCountdownSkipped -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownSkipped += HandleResearchCountdownFinished;

			PremiumPurchaseManager.OnResearchStarted -= HandleResearchStarted;
			PremiumPurchaseManager.OnResearchStarted += HandleResearchStarted;

			m_TotalTimeLabel.enabled = false;
		}

		private void OnDisable()
		{
            // Also removes the tick handler that Unlock may have added.
            PremiumPurchaseManager.OnResearchCountdownFinished -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownSkipped -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownUpdated -= HandleResearchCountdownUpdated;
			PremiumPurchaseManager.OnResearchStarted -= HandleResearchStarted;

			PersistenceManager.OnHoneyDewAmountChanged -= OnHoneyDewAmountChanged;
		}

		public void Initialise(UnitManager.UnitType in_UnitType, bool in_BaseTowerUnlocked)
		{	
			// Exactly one of the locked and unlocked base-tower content roots is active.
			m_BaseTowerLockedContent.SetActive (!in_BaseTowerUnlocked);
			m_BaseTowerUnlockedContent.SetActive (in_BaseTowerUnlocked);

			m_UpgradeData = GameParams.premiumItemDB.GetTowerUpgradeItem(in_UnitType);
			
			FriendlyUnitAttributeContainer 	attributes = GameParams.unitDB.GetFriendlyUnitData (in_UnitType);
			
			if (attributes != null && m_UpgradeData != null)
			{
				m_UnlockPrice = m_UpgradeData.price;
				m_UnitType = in_UnitType;

				float formRatio = attributes.icon.rect.width / attributes.icon.rect.height;
				// The icon fits a square of m_MaxPreviewImageSize, longest side first; a 50x100
				// icon has a ratio of 0.5 and is shown 143 by 286.
				float previewWidth = formRatio >= 1.0f ? m_MaxPreviewImageSize : m_MaxPreviewImageSize * formRatio;
				float previewHeight = formRatio < 1.0f ? m_MaxPreviewImageSize : m_MaxPreviewImageSize / formRatio;

				m_Image.sprite = attributes.icon;
				m_Image.GetComponent<RectTransform>().sizeDelta = new Vector2(previewWidth, previewHeight);
				
				if (!in_BaseTowerUnlocked)
				{
					// When the base tower is locked, the icon is tinted with m_TotalLockColor.
					m_Image.color = m_TotalLockColor;
				}

				m_UnlockPriceLabel.text = m_UnlockPrice.ToString ();

				int unlockTime = m_UpgradeData.unlockTime;
				unlockTime = -1;
				PermanentUpgradeItem.UpgradeLevelData upgradeData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.ResearchSpeed);
				// Subtracts the ResearchSpeed share, truncated toward zero by the int cast;
				// because unlockTime is -1 here, any percentage below 1 leaves it at -1.
				unlockTime -= (int)(unlockTime * upgradeData.percentage);
				
				m_TotalTimeLabel.text = TimeUtils.GetFormattedTextTime (unlockTime);

				m_UpgradeCaption.text = LocalizationManager.GetTermTranslation (attributes.title, false);

				// The countdown is null unless the manager tracks one for this upgrade id; the
				// choice between Lock and Unlock depends on it.
				m_ResearchCountdown = PremiumPurchaseManager.GetResearchItemCountdown(m_UpgradeData.id);

				m_SkipResearchButton.gameObject.SetActive(false);
				// Starting is blocked while any ResearchItem research is active, since the manager
				// checks by type, not by id.
				m_StartResearchButton.interactable = !PremiumPurchaseManager.IsResearchActive<ResearchItem>();



				// The card is locked only when the tower is not unlocked and no countdown exists;
				// a running countdown counts as unlocked so its remaining time can be shown.
				if (!PersistenceManager.IsTowerUnlocked(m_UnitType) && m_ResearchCountdown == null)
				{
					Lock();
				}
				else
				{
					Unlock();
				}
			}
		}

		private void Lock()
		{
			// Shows the lock overlay and clears m_Unlocked; the start button stays visible.
			m_LockedImage.gameObject.SetActive(true);
			m_Unlocked = false;
		}

		private void Unlock()
		{
			// Hides the start button. With a countdown, Unlock subscribes to tick updates
			// (removing the handler first to avoid a duplicate) and shows the remaining time;
			// without one, it hides the lock overlay and the skip button.
			m_StartResearchButton.gameObject.SetActive(false);
			m_Unlocked = true;

			if (m_ResearchCountdown != null)
			{
				PremiumPurchaseManager.OnResearchCountdownUpdated -= HandleResearchCountdownUpdated;
				PremiumPurchaseManager.OnResearchCountdownUpdated += HandleResearchCountdownUpdated;

				UpdateRemainingTime();
			}
			else
			{
				m_LockedImage.gameObject.SetActive(false);
				m_SkipResearchButton.gameObject.SetActive(false);
			}
		}

		private void ShowInsufficientHoneyDewMessage()
		{
			// Single-Ok dialog whose result handler does nothing.
			ModalDialogManager.Create(OnInsufficientHoneyDewDialogResult, ButtonConfigType.Ok, ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message);
		}
		
		
		private void UpdateRemainingTime()
		{
			if (m_ResearchCountdown != null)
			{
				m_RemainingTimeLabel.text = TimeUtils.GetFormattedCountdownTime (m_ResearchCountdown.GetRemainingSeconds(), true);
			}
		}

		public void OnPreviewImageClicked()
		{
			if (m_BaseTowerUnlockedContent.activeSelf)
			{
				TowerHelpMenu towerHelpMenu = MenuManager.Instance ().OpenMenu (MenuID.TowerHelp) as TowerHelpMenu;
				if (towerHelpMenu != null)
				{
					towerHelpMenu.Initialise (m_UnitType);
				}
			}
		}

		public void OnUnlockButtonClicked()
		{
			// The player's answer arrives in OnUnlockUpgradeConfirmationResult; the dialog
			// receives the upgrade data after it is created.
			UnlockUpgradeConfirmation dialog = ModalDialogManager.Create(ModalDialogType.UnlockUpgradeConfirmation, OnUnlockUpgradeConfirmationResult) as UnlockUpgradeConfirmation;
			dialog.upgradeData = m_UpgradeData;
		}

		public void OnSkipResearchButtonClicked()
		{
			if (m_ResearchCountdown != null)
			{
				SkipResearchConfirmation dialog = ModalDialogManager.Create(ModalDialogType.SkipTimeConfirmation, OnSkipResearchConfirmationResult) as SkipResearchConfirmation;
				// The skip dialog gets the countdown's current remaining seconds, and its setter
				// recomputes the price from them.
				dialog.remainingResearchTime = m_ResearchCountdown.GetRemainingSeconds ();
			}
		}

		private void OnHoneyDewAmountChanged(int in_NewAmount, int in_Delta)
		{
			try
			{
			}
			catch (System.Exception exception)
			{
				ExceptionHandler.HandleException (exception);
			}
		}

		private void OnUnlockUpgradeConfirmationResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			if (in_Result == ModalDialogResult.Ok)
			{
				// Scripted sequences can veto the unlock; if validation fails, nothing is bought
				// and no message is shown.
				ScriptSequence.InteractionData interactionData = new ScriptSequence.InteractionData();
				interactionData.unitType = m_UnitType;
				if (!ScriptSequence.ScriptSequenceManager.ValidateInteraction(ScriptSequence.InteractionType.UnlockTowerUpgrade, interactionData))
				{
					return;
				}

				// A false result from StartResearch is treated as not enough honey dew. On
				// success, the countdown is read again so that Unlock subscribes to its ticks.
				if (PremiumPurchaseManager.StartResearch(m_UpgradeData))
				{
					m_ResearchCountdown = PremiumPurchaseManager.GetResearchItemCountdown(m_UpgradeData.id);

					Unlock ();
				}
				else
				{
					ShowInsufficientHoneyDewMessage();
				}
			}
		}

		private void OnSkipResearchConfirmationResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			if (in_Result == ModalDialogResult.Ok)
			{
				// A successful skip needs no handling here, because the skipped event reaches
				// HandleResearchCountdownFinished.
				if (!PremiumPurchaseManager.SkipResearch(m_UpgradeData))
				{
					ShowInsufficientHoneyDewMessage();
				}
			}
		}

		private void OnInsufficientHoneyDewDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
		}

		private void HandleResearchCountdownUpdated(string in_CountdownID, int in_RemainingSeconds, float in_NormalizedElapsedTime)
		{
			try
			{
				// Updates arrive for all research; only events carrying this upgrade's id refresh
				// the label.
				if (m_UpgradeData != null && in_CountdownID == m_UpgradeData.id)
				{
					UpdateRemainingTime ();
				}
			}
			catch (System.Exception exception)
			{
				ExceptionHandler.HandleException (exception);
			}
		}

		private void HandleResearchCountdownFinished(string in_CountdownID)
		{
			try
			{
				// Finishing and skipping both come here. For this upgrade, clearing the countdown
				// before Unlock sends Unlock down its no-countdown branch, which hides the overlay
				// and the skip button. When any other tower upgrade finishes, the start button is
				// enabled again.
				if (m_UpgradeData != null && m_ResearchCountdown != null && in_CountdownID == m_UpgradeData.id)
				{
					m_ResearchCountdown = null;

					Unlock ();
				}
				else
				{
					ResearchItem researchItem = GameParams.premiumItemDB.GetResearchItem(in_CountdownID);
					if (researchItem is TowerUpgradeItem)
					{
						m_StartResearchButton.interactable = true;
					}
				}
			}
			catch (System.Exception exception)
			{
				ExceptionHandler.HandleException (exception);
			}
		}

		private void HandleResearchStarted(ResearchItem in_ResearchItem)
		{
			// Research starting on a different tower upgrade disables this card's start button;
			// the card's own start leaves the button as it is.
			if (in_ResearchItem is TowerUpgradeItem && in_ResearchItem != m_UpgradeData)
			{
				m_StartResearchButton.interactable = false;
			}
		}
	}
}
