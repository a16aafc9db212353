using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using I2.Loc;

using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using static DorneBex.Utils.SystemTime;

namespace DorneBex.BaF.UI
{
	// =================================================================================================
	// Handles UI for a single skill item (permanent upgrade or other skills).
	// =================================================================================================
	public class PermanentUpgradeItemController : MonoBehaviour
    {
		[SerializeField] private Text 							m_UnlockPriceLabel;			// text label representing the price to unlock

		[SerializeField] private Text 							m_TotalTimeLabel;			// text label representing the total time it takes currently to unlock the selected upgrade level
		[SerializeField] private Text 							m_RemainingTimeLabel;		// text label representing the time left until the selected upgrade level gets unlocked

		[SerializeField] private Text 							m_UpgradeNameLabel;			// text label representing item's name
		[SerializeField] private Text 							m_UpgradeDescriptionLabel;	// text label representing the item's description

		[SerializeField] private Image 							m_Icon;						// image representing the item's icon
		[SerializeField] private Image 							m_LockedImage;				// image representing the small padlock, which gets disabled once we have at least one upgrade level unlocked

		[SerializeField] private Button 						m_StartResearchButton;		// button that allows us to start research (enabled/disabled)
		[SerializeField] private Button 						m_SkipResearchButton;		// button that allows us to skip research by paying gems (enabled/disabled)

		[SerializeField] private Color 							m_TotalLockColor;			// color to be set when the entire upgrade item is fully locked (player hasn't unlocked at least one upgrade level for that item)
		[SerializeField] private Color							m_UnlockedLevelColor;		// color to be set for the labels that represent the unlocked upgrade levels
		[SerializeField] private Color							m_LockedLevelColor;			// color to be set for the labels that represent the locked upgrade levels
		[SerializeField] private Color							m_NextLevelColor;			// color to be set for the highlighted level label - don't confuse with the rest of the unlocked level labels

		[SerializeField] private LevelIconController[] 			m_LevelIcons;				// array containing all level UI controllers for that particular upgrade item

		[SerializeField] private float 							m_MaxPreviewImageSize = 286f; // max size of the preview item - currently a square
		[SerializeField] private float 							m_DescriptionUnlockedYPos = 175f; // description local Y position while the entire skill item is unlocked

		private PermanentUpgradeItem 							m_UpgradeData;				// emp upgrade item data
		private int 											m_UnlockPrice;				// price to unlock (first level)
		private Countdown 										m_ResearchCountdown; 		// countdown associated with the level that is currently in research (this can actually be null if there is no currently researched upgrade level for this particular skill item)
		private bool 											m_Unlocked = true;			// determine whether the item has been unlocked or not; 
		private int 											m_CurrentLevel;				// current level loaded from persistence
		
		
		// ==================================================

		#region UNITY

		/// <summary>
		/// Subscribe to delegates that handle research updates and upgrade unlocks
		/// </summary>
		void OnEnable()
		{
			PersistenceManager.OnHoneyDewAmountChanged -= OnHoneyDewAmountChanged;
            PersistenceManager.OnHoneyDewAmountChanged += OnHoneyDewAmountChanged;

			PremiumPurchaseManager.OnResearchCountdownSkipped	 -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownSkipped	 += HandleResearchCountdownFinished;

			PremiumPurchaseManager.OnResearchCountdownFinished	 -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownFinished	 += HandleResearchCountdownFinished;

			PremiumPurchaseManager.OnResearchCountdownUpdated	 -= HandleResearchCountdownUpdated;
			PremiumPurchaseManager.OnResearchCountdownUpdated	 += HandleResearchCountdownUpdated;

			PremiumPurchaseManager.OnResearchStarted			 -= HandleResearchStarted;
			PremiumPurchaseManager.OnResearchStarted			 += HandleResearchStarted;

			PersistenceManager.OnPermanentUpgradeUnlocked 		 -= HandlePermanentUpgradeUnlocked;
			PersistenceManager.OnPermanentUpgradeUnlocked 		 += HandlePermanentUpgradeUnlocked;

			m_TotalTimeLabel.enabled = false;
        }

		/// <summary>
		/// Unsubscribe from delegates
		/// </summary>
        void OnDisable()
        {
			PremiumPurchaseManager.OnResearchCountdownFinished	 -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownSkipped	 -= HandleResearchCountdownFinished;
			PremiumPurchaseManager.OnResearchCountdownUpdated	 -= HandleResearchCountdownUpdated;

			PremiumPurchaseManager.OnResearchStarted			 -= HandleResearchStarted;

			PersistenceManager.OnHoneyDewAmountChanged 			 -= OnHoneyDewAmountChanged;
			PersistenceManager.OnPermanentUpgradeUnlocked 		 -= HandlePermanentUpgradeUnlocked;
        }

		#endregion // UNITY


		#region HELPERS

		/// <summary>
		/// Initialise according to current data provided.
		/// </summary>
		public void Initialise(PermanentUpgradeType in_UpgradeType)
		{
			m_UpgradeData 					= GameParams.premiumItemDB.GetPermanentUpgradeItem(in_UpgradeType);

			if (m_UpgradeData != null)
			{
				// get related price(s)/time(s)
				m_UnlockPrice 				= m_UpgradeData.price; 								// price to unlock the skill item

				// position image on position
				float ratio 				= m_UpgradeData.icon.rect.width / m_UpgradeData.icon.rect.height;				// calculate preview image size
				float maxImageWidth 		= ratio >= 1 ? m_MaxPreviewImageSize : m_MaxPreviewImageSize * ratio;			// image width size
				float maxImageHeight 		= ratio < 1 ? m_MaxPreviewImageSize : m_MaxPreviewImageSize / ratio;			// image height size
				
				m_Icon.sprite 				= m_UpgradeData.icon;
				m_Icon.GetComponent<RectTransform>().sizeDelta = new Vector2( maxImageWidth, maxImageHeight );  // set size

				// set up labels
				m_UnlockPriceLabel.text 	= m_UnlockPrice.ToString();
				m_UpgradeNameLabel.text 	= LocalizationManager.GetTermTranslation( m_UpgradeData.itemName );
				m_UpgradeDescriptionLabel.text = LocalizationManager.GetTermTranslation( m_UpgradeData.description );
				
				m_ResearchCountdown 		= PremiumPurchaseManager.GetResearchItemCountdown( m_UpgradeData.id );

				m_SkipResearchButton.gameObject.SetActive( false );

				m_CurrentLevel = PersistenceManager.GetUnlockedPermanentUpgradeLevel( in_UpgradeType );

				// perform more controller updates
				UpdateContent();
			}
		}

		/// <summary>
		/// Show insufficient honeydew message and redirect towards store.
		/// </summary>
		void ShowInsufficientHoneyDewMessage()
		{
			ModalDialogManager.Create( new ModalDialog.DelegateModalDialogResult( OnInsufficientHoneyDewDialogResult ), ButtonConfigType.Ok, 
				ScriptLocalization.ModalDlg_InsufficientHoneyDew.Message );
		}

		/// <summary>
		/// Updates UI remaining time
		/// </summary>
		void UpdateRemainingTime()
		{
			if ( m_ResearchCountdown != null )
			{
				m_RemainingTimeLabel.text 	= TimeUtils.GetFormattedCountdownTime( m_ResearchCountdown.GetRemainingSeconds(), true );
			}
		}


		/// <summary>
		/// Sort of "generic" UI update function that gets called after unlocking a new emp level
		/// </summary>
		void UpdateContent()
		{
			if ( m_UpgradeData != null )
			{
				// update current upgrade level
				m_CurrentLevel = PersistenceManager.GetUnlockedPermanentUpgradeLevel( m_UpgradeData.upgradeType );

				// set up calculated related prices in case the item still hasn't reached max level
				bool bIsItemStillLocked = ( m_CurrentLevel >= 0 && m_CurrentLevel < m_UpgradeData.levels.Length );

				// loop through each unlock level button
				for ( int iIndex = 0; iIndex < m_UpgradeData.levels.Length ; iIndex ++ )
				{
					if ( m_UpgradeData.isRelative )
					{
						m_LevelIcons[ iIndex ].text 	= "+";
					}
					else
					{
						m_LevelIcons[ iIndex ].text 	= string.Empty;
					}

					m_LevelIcons[ iIndex ].text += m_UpgradeData.levels[ iIndex ].value.ToString();

					if ( m_UpgradeData.isPercentage )
					{
						m_LevelIcons[ iIndex ].text += "%";
					}

					// set corresponding level state according to the currently unlocked one
					if ( iIndex <= m_CurrentLevel - 1 )
					{
						m_LevelIcons[ iIndex ].state = bIsItemStillLocked ? LevelIconController.State.Unlocked : LevelIconController.State.Full;
						m_LevelIcons[ iIndex ].textColor = m_UnlockedLevelColor;
					}

					if ( iIndex == m_CurrentLevel )
					{
						m_LevelIcons[ iIndex ].state = LevelIconController.State.Highlighted;
						m_LevelIcons[ iIndex ].textColor = m_NextLevelColor;
					}

					if ( iIndex > m_CurrentLevel )
					{
						m_LevelIcons[ iIndex ].state = LevelIconController.State.Empty;
						m_LevelIcons[ iIndex ].textColor = m_LockedLevelColor;
					}
				}

				// enable/disable buttons
				m_StartResearchButton.interactable 	= !PremiumPurchaseManager.IsResearchActive< PermanentUpgradeItem >();
				m_StartResearchButton.gameObject.SetActive( bIsItemStillLocked && m_ResearchCountdown == null );
				m_LockedImage.gameObject.SetActive( m_CurrentLevel < 1 );

				// move description label a bit higher
				if ( ! bIsItemStillLocked )
				{
					m_UpgradeDescriptionLabel.rectTransform.anchoredPosition = new Vector2( 0.0f, m_DescriptionUnlockedYPos );
				}

				// calculate unlock price for the next ( currently locked ) upgrade level
				if ( bIsItemStillLocked )
				{
					PermanentUpgradeItem.UpgradeLevelData levelData = m_UpgradeData.levels[ m_CurrentLevel ];

					m_UnlockPriceLabel.text 	= levelData.price.ToString();

					// compute unlock time according to unlock level
					int unlockTimeForNextLevel 	= levelData.unlockTime;
					unlockTimeForNextLevel 		= -1;

					// check if the user has already unlocked research speed upgrade - if so, it will reduce time by certain percentage
					PermanentUpgradeItem.UpgradeLevelData speedUpgradeData  = PersistenceManager.GetUnlockedPermanentUpgradeLevelData( PermanentUpgradeType.ResearchSpeed );
					unlockTimeForNextLevel     -= (int) ( unlockTimeForNextLevel * speedUpgradeData.percentage );

					// set up text
					m_TotalTimeLabel.enabled = false;

					if ( m_ResearchCountdown != null )
					{
						UpdateRemainingTime();
					}
				}
			}
		}
		
		
		#endregion // HELPERS

		#region EVENT HANDLERS

		/// <summary>
		/// Unlock button clicked
		/// </summary>
		public void OnUnlockButtonClicked()
		{
			UnlockPermanentUpgradeConfirmation dialog = ModalDialogManager.Create( ModalDialogType.UnlockPermanentUpgradeConfirmation, new ModalDialog.DelegateModalDialogResult( OnUnlockUpgradeConfirmationResult ), ButtonConfigType.None, 
				string.Empty ) as UnlockPermanentUpgradeConfirmation;
			dialog.upgradeData = m_UpgradeData;

		}

		public void OnSkipResearchButtonClicked()
		{
			if ( m_ResearchCountdown != null )
			{
				SkipResearchConfirmation dialog = ModalDialogManager.Create( ModalDialogType.SkipTimeConfirmation, 
					new ModalDialog.DelegateModalDialogResult( OnSkipResearchConfirmationResult ), ButtonConfigType.None, 
					string.Empty) as SkipResearchConfirmation;

				
				dialog.remainingResearchTime = m_ResearchCountdown.GetRemainingSeconds();
			}
		}


		/// <summary>
		/// Honey dew amount changed.
		/// </summary>
		/// <param name="in_NewAmount">In_ new amount.</param>
		void OnHoneyDewAmountChanged( int in_NewAmount, int in_Delta )
		{
			try
			{
				
			}
			catch ( Exception exception )
			{
			    ExceptionHandler.HandleException( exception );
			}
		}

		/// <summary>
		/// Unlock button clicked - used to unlock permanent upgrade once user has confirmed action
		/// </summary>
		void OnUnlockUpgradeConfirmationResult( ModalDialog in_Dialog, ModalDialogResult in_Result )
		{
			if ( in_Result == ModalDialogResult.Yes )
			{
				if ( PremiumPurchaseManager.StartResearch( m_UpgradeData ) )
				{
					m_ResearchCountdown = PremiumPurchaseManager.GetResearchItemCountdown( m_UpgradeData.id );
					UpdateContent();
				}
				else
				{
					ShowInsufficientHoneyDewMessage();
				}
			}
		}

		/// <summary>
		/// Skip research via honeyDew payment.
		/// </summary>
		/// <param name="in_Dialog">In_ dialog.</param>
		/// <param name="in_Result">In_ result.</param>
		void OnSkipResearchConfirmationResult( ModalDialog in_Dialog, ModalDialogResult in_Result )
		{
			if ( in_Result == ModalDialogResult.Yes )
			{
				if ( !PremiumPurchaseManager.SkipResearch( m_UpgradeData ) )
				{
					ShowInsufficientHoneyDewMessage();
				}	
			}
		}

		void OnInsufficientHoneyDewDialogResult( ModalDialog in_Dialog, ModalDialogResult in_Result )
		{
		}

		/// <summary>
		/// Handles the research countdown updated.
		/// </summary>
		/// <param name="in_RemainingSeconds">In_ remaining seconds.</param>
		/// <param name="in_NormalizedElapsedTime">In_ normalized elapsed time.</param>
		void HandleResearchCountdownUpdated ( String in_CountdownID, int in_RemainingSeconds, float in_NormalizedElapsedTime )
		{
			try
			{
				if ( ( m_UpgradeData != null ) && ( in_CountdownID == m_UpgradeData.id ) )
				{
					UpdateRemainingTime();
				}
			}
			catch ( Exception exception )
			{
			    ExceptionHandler.HandleException( exception );
			}
		}

		void HandleResearchCountdownFinished( string in_CountdownID )
		{
			try
			{
				if ( ( m_UpgradeData != null ) && ( m_ResearchCountdown != null ) && ( in_CountdownID == m_UpgradeData.id ) )
				{
					m_ResearchCountdown = null;
					UpdateContent();
				}
				else
				{
					ResearchItem researchItem = GameParams.premiumItemDB.GetResearchItem( in_CountdownID );

					if ( researchItem is PermanentUpgradeItem )
					{
						m_StartResearchButton.interactable = true;
					}
				}
			}
			catch ( Exception exception )
			{
			    ExceptionHandler.HandleException( exception );
			}
		}

		void HandlePermanentUpgradeUnlocked ( PermanentUpgradeType in_UpgradeType, int in_Level )
		{
			UpdateContent();
		}

		void HandleResearchStarted ( ResearchItem in_ResearchItem )
		{
			if ( ( in_ResearchItem is PermanentUpgradeItem ) && ( in_ResearchItem != m_UpgradeData ) )
			{
				m_StartResearchButton.interactable = false;
			}
		}

		#endregion // EVENT HANDLERS
	}
}
