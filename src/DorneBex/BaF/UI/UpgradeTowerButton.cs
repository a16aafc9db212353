/*
 * Hex-menu purchase button that turns the selected tower into one configured upgrade, or sends the
 * player to the research menu while that upgrade is locked. Initialise(in_UpgradeData) runs first:
 * it hides the button when the feature is locked, subscribes to tower unlocks and to the context
 * unit's upgrade event, and stores the upgrade data. The parameterless Initialise turns that data
 * into price, icon, colours and lock, check and fade state. When the tower is replaced, the menu
 * is re-targeted to the new unit and this state is rebuilt, and OnDisabled removes both
 * subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Units;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.ScriptSequence;

namespace DorneBex.BaF.UI
{
	public class UpgradeTowerButton : PurchaseBaseButton
	{
		//------------------
		// EDITOR FIELDS
		//------------------
		[SerializeField] private UnitManager.UnitType m_UnitType;
		[SerializeField] private Image m_TowerIcon;
		[SerializeField] private Image m_LockIcon;
		[SerializeField] private Image m_CheckIcon;
		//-------------
		// Members
		//-------------
		private Image m_BackgroundImage;
		private Image m_FrameImage;
		/// <summary>
		/// While this is null, Initialise skips all visual setup and only calls the base.
		/// </summary>
		private FriendlyUnitAttributeContainer m_UpgradeData;
		
		//-------------
		// Properties
		//-------------
		public UnitManager.UnitType unitType { get { return m_UnitType; } set { m_UnitType = value; } }
		public Sprite icon { get { return m_TowerIcon.sprite; } set { m_TowerIcon.sprite = value; } }

		public FriendlyUnitAttributeContainer upgradeData 
		{ 
			get { return m_UpgradeData; } 
			set { m_UpgradeData = value; } 
		}

		public static bool isActivated = true;
		//-------------
		// Interface
		//-------------
		public bool Initialise(FriendlyUnitAttributeContainer in_UpgradeData)
		{
			// With the feature locked, the button hides itself and returns true without
			// subscribing or storing upgrade data.
			if (PersistenceManager.IsFeatureUnlocked(FeatureType.UpgradeTowerHexButton) == false)
			{
				// hide tower button
				gameObject.SetActive(false);
				isVisible = false;
				return true;
			}

			isVisible = true;
			gameObject.SetActive(true);

			// Hook up events
			PersistenceManager.OnTowerUnlocked -= HandleTowerUnlocked;
			PersistenceManager.OnTowerUnlocked += HandleTowerUnlocked;
            
			// HandleUnitUpgraded removes this subscription when the upgrade fires, and OnDisabled
			// removes it when the button is disabled.
			parentMenu.contextObject.GetComponent<Unit>().OnUnitUpgrade += HandleUnitUpgraded;

			m_UpgradeData = in_UpgradeData;

            return Initialise();
		}

		public override bool Initialise()
		{
            if(m_UpgradeData != null) 
			{
				price = m_UpgradeData.price;
				icon = m_UpgradeData.hexMenuIcon;
				unitType = m_UpgradeData.unitType;

				// enable button and hide check icon
				m_Button.interactable = true;
				m_CheckIcon.enabled = false;
				m_CanBeDeactivated = true;

				Color hexButtonColor = GameParams.globalParameters.GetTowerCategoryData(m_UpgradeData.category).hexButtonColor;
				Color iconColor = GameParams.globalParameters.GetTowerCategoryData(m_UpgradeData.category).iconColor;

				// get a reference to the images
				m_FrameImage = transform.FindChild("Frame").GetComponent<Image>();
				m_BackgroundImage = transform.FindChild("Background").GetComponent<Image>();

				m_BackgroundImage.color = hexButtonColor;
				m_TowerIcon.color = iconColor;

				if (PersistenceManager.IsTowerUnlocked(m_UnitType) == true)
				{
					// tower unlocked
					m_LockIcon.enabled = false;
					m_PriceLabel.enabled = true;
				}
				else
				{
					// lock icon
					m_LockIcon.enabled = true;
					// A locked tower keeps the inactive overlay and price hidden, so only the lock
					// icon shows.
					m_InactiveOverlay.enabled = false;
					m_PriceLabel.enabled = false;
				}

				// check if this tower is the current tower. If so, disable button and show check icon.
				bool isCurrentUpgrade = false;
				FriendlyUnitAttributeContainer currentTower = GameParams.unitDB.GetFriendlyUnitData(parentMenu.contextObject.GetComponent<Building>().unitType);
                                                                    
                // A current tower with a base unit is itself an upgrade, so every upgrade button
                // is made non-interactive and shows no price. The button for the tower's own type
                // gets the check icon, and the others are marked to be faded.
                if(currentTower.baseUnit != null) 
				{   
					// current tower is already an upgrade, disable button
					m_PriceLabel.enabled = false;
                    m_CanBeDeactivated = false;
					m_Button.interactable = false;

					if(currentTower.unitType == unitType) 
					{
						m_CheckIcon.enabled = true;
					} 
					else 
					{
						isCurrentUpgrade = true;
					}
				}				

				// if the current tower was upgraded to another tower, modify graphic
				if(isCurrentUpgrade == true)
				{
					// modify icon
					m_FrameImage.color = new Color(1, 1, 1, 0.5f);
					// Alpha 0.5 draws the frame, background and icon of alternative upgrades at
					// half opacity. The else branch resets the frame to full opacity because
					// Initialise can run again on the same button.
					hexButtonColor.a = 0.5f;
					iconColor.a = 0.5f;
					
					m_TowerIcon.color = iconColor;
					m_BackgroundImage.color = hexButtonColor;
				} 
				else 
				{
					// modify icon
					m_FrameImage.color = new Color(1, 1, 1, 1.0f);
				}
			}
            return base.Initialise();
		}
			
		protected override void OnDisabled()
		{
			try
			{
				// Unhook events
				PersistenceManager.OnTowerUnlocked -= HandleTowerUnlocked;
				
				if(parentMenu != null && parentMenu.contextObject != null) 
				{
					Unit unit = parentMenu.contextObject.GetComponent<Unit>();
					if(unit != null)
					{
						unit.OnUnitUpgrade -= HandleUnitUpgraded;
					}
				}
                
				base.OnDisabled();
			}
			catch(System.Exception ex)
			{
				Utils.ExceptionHandler.HandleException(ex);
			}
		}
		
		public override void Execute()
		{
			InteractionData interactionData = new InteractionData();
			interactionData.unitType = parentMenu.contextObject.GetComponent<Building>().unitType;

			if (ValidateInteraktion(InteractionType.UpgradeTower, interactionData) == false)
				return;

            base.Execute();
			
            // For a locked tower the click opens research on tab 0, scrolled to this tower, and
            // returns without upgrading.
            if (PersistenceManager.IsTowerUnlocked(m_UnitType) == false) 
			{
				// open and scroll the research menu to the desired friendly unit
                ResearchMenu researchMenu = MenuManager.Instance().OpenMenu(MenuID.Research) as ResearchMenu;
                
				if(researchMenu != null) 
				{
                    researchMenu.tabBar.ActivateTab(0);
					researchMenu.towerUpgradesTab.ScrollToTower(m_UnitType);
				}
				
				return;
			}
			
			// Upgrade tower
			Unit newUnit = Level.Instance().UpgradeUnit(parentMenu.contextObject.GetComponent<Building>(), m_UpgradeData);
			
			// UpgradeUnit returns the replacement unit. A null result is logged as a failure and
			// shows no price blimp.
			if (newUnit != null)
			{
				CreatePriceBlimp ();
			}
			else
			{
				Debug.LogError("Tower upgrade failed.");
			}
		}

		public override bool RequirementsMet()
		{
			// A locked upgrade counts as met even when unaffordable, so the button stays active
			// and a click can open the research menu.
			return base.RequirementsMet() || PersistenceManager.IsTowerUnlocked(m_UnitType) == false;
		}
		
		//------------------
		// Event Handlers
		//------------------
		private void HandleTowerUnlocked(UnitManager.UnitType in_Tower)
		{
			try
			{
				// Unlock events for other tower types are ignored. This type's unlock activates
				// the button only if it is affordable, and it swaps the lock icon for the price.
				if(in_Tower == m_UnitType)
				{
					if(RequirementsMet())
					{
					   SetActive(true);
					}

					m_LockIcon.enabled = false;
                    m_PriceLabel.enabled = true;
				}
			}
			catch(System.Exception ex)
			{
				Utils.ExceptionHandler.HandleException(ex);
			}
		}

		private void HandleUnitUpgraded(Unit in_Unit, Unit in_NewUnit)
		{
			try
			{
				// The replaced unit is left, and Initialise rebuilds the button for the new
				// context unit's tower type.
				in_Unit.OnUnitUpgrade -= HandleUnitUpgraded;
				
				if(in_NewUnit != null && in_NewUnit.GetComponent<HexMenuContextObject>() != null)
				{
					parentMenu.contextObject = in_NewUnit.GetComponent<HexMenuContextObject>();
					Initialise();
				}
			}
			catch(System.Exception ex)
			{
				Utils.ExceptionHandler.HandleException(ex);
			}
		}
	}
}
