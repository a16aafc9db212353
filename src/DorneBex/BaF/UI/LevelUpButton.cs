/*
 * Hex-menu purchase button that raises the level of the selected tower's friendly unit data in
 * exchange for resources. Initialise binds to the tower's Building, caches its unit data, prices
 * the next level and shows the flag for the current level. Execute levels up, sends an analytics
 * event, plays an effect, removes the paid resources and refreshes the display. The button listens
 * to the tower's OnUnitUpgrade event so that, when the tower is replaced, it re-targets the menu
 * to the new unit and initialises again; OnDisabled drops that subscription.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

using DorneBex.Utils;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;
using DorneBex.BaF.Config;
using DorneBex.BaF.SFX;
using DorneBex.BaF.UnityServices;
using DorneBex.BaF.ScriptSequence;

namespace DorneBex.BaF.UI
{
	public class LevelUpButton : PurchaseBaseButton
	{
		//--------------
		// EDITOR FIELDS
		//--------------
		[SerializeField] private GameObject[] m_FlagIcons;
		/// <summary>
		/// Shown in place of the price once the unit has reached MAX_LEVEL.
		/// </summary>
		[SerializeField] private Image m_CheckIcon;
		//-------------
		// Main Members
		//-------------
		private FriendlyUnitData m_UnitData;

		//-------------
		// Interface
		//-------------

		public override bool Initialise()
		{
			Building selectedTower = parentMenu.contextObject.GetComponent<Building>();
			if (selectedTower != null)
			{
				// Removing before adding keeps exactly one subscription when Initialise runs again
				// for the same tower.
				selectedTower.OnUnitUpgrade -= OnUnitUpgraded;
				selectedTower.OnUnitUpgrade += OnUnitUpgraded;

				m_UnitData = selectedTower.unitData as FriendlyUnitData;

				// A tower at max level gets a non-interactive button that cannot be deactivated
				// and shows the check icon instead of a price.
				if (m_UnitData.level >= FriendlyUnitData.MAX_LEVEL)
				{
					// already max level
					m_Button.interactable = false;
					m_PriceLabel.enabled = false;
					m_CanBeDeactivated = false;
					m_CheckIcon.enabled = true;
				}
				else
				{
					m_Button.interactable = true;
					m_PriceLabel.enabled = true;
					m_CanBeDeactivated = true;
					m_CheckIcon.enabled = false;
				}
				UpdatePrice();
				UpdateFlagIcon();

				// base.Initialise runs only after the button state and price are set. Without a
				// Building, the method returns false.
				return base.Initialise();
			}
			return false;
		}

		public override void Execute()
		{
			base.Execute();

			InteractionData interactionData = new InteractionData();
			interactionData.unitType = parentMenu.contextObject.GetComponent<Building>().unitType;

			// A failed validation stops here, before any level or resources change.
			if (ValidateInteraktion(InteractionType.UpdateTower, interactionData) == false)
				return;

			Building bld = parentMenu.contextObject.GetComponent<Building>();
			if (bld != null)
			{
				// Levelup the tower
				m_UnitData.LevelUp();

				string eventName = UnityAnalyticsIntegration.EVENT_TOWER_LEVELED;
				Dictionary<string, object> paramList = new Dictionary<string, object>();
				paramList.Add(UnityAnalyticsIntegration.PARAMETER_TOWER_TYPE, m_UnitData.unitType.ToString());
				paramList.Add(UnityAnalyticsIntegration.PARAMETER_TOWER_LEVEL, "TowerLevel_" + m_UnitData.level);
				UnityAnalyticsIntegration.CustomEvent(eventName, paramList);

				// Start FX
				FXManager.GetFXInstance(FXManager.FXTypes.LevelUp, bld.transform.position);
				// Remove pollen
				ResourcePackage price = GameParams.globalParameters.GetLevelUpPrice(m_UnitData.unitType, m_UnitData.level);
				// The price is fetched after LevelUp, so level now equals the level that
				// UpdatePrice priced as level + 1. For example, at level 1 the label showed the
				// price for 2, and after LevelUp this removes GetLevelUpPrice(type, 2), the same
				// package.
				Level.Instance().RemoveResources(price);

				CreatePriceBlimp();

				// check if we are at max level
				if (m_UnitData.level >= FriendlyUnitData.MAX_LEVEL)
				{
					m_Button.interactable = false;
					m_PriceLabel.enabled = false;
					m_CanBeDeactivated = false;
					m_CheckIcon.enabled = true;
					UpdateFlagIcon();
				}
				else
				{
					UpdatePrice();
					UpdateFlagIcon();
				}

				// This checks against the price now held, so a player who cannot afford the next
				// level sees the button deactivated at once.
				if (RequirementsMet() == false)
				{
					SetActive(false);
				}
			}
		}

		protected override void OnDisabled()
		{
			try
			{
				base.OnDisabled();
                
				// The context object can already be gone when the menu closes, so both are checked
				// before unsubscribing.
				if(parentMenu != null && parentMenu.contextObject != null) 
				{
					Unit unit = parentMenu.contextObject.GetComponent<Unit>();
					if(unit != null)
					{
						unit.OnUnitUpgrade -= OnUnitUpgraded;
					}
				}
			}
			catch(System.Exception ex)
			{
				// Exceptions go to ExceptionHandler instead of escaping the disable callback.
				ExceptionHandler.HandleException(ex);
			}
		}

		//------------------
		// Helper functions
		//------------------

		private void UpdatePrice()
		{
			// get the next level price which is based on the friendly unit levels and the unittype
			int nextLevel = m_UnitData.level + 1;
			// Assigning price stores the package that RequirementsMet checks and rewrites the
			// label with its pollen amount.
			price = GameParams.globalParameters.GetLevelUpPrice(m_UnitData.unitType, nextLevel);
		}

		private void UpdateFlagIcon()
		{
			// Clamps the level to 0..2. Level 0 activates flag 0 and level 5 activates flag 2, and
			// every other flag is hidden.
			int index = Mathf.Max(0, Mathf.Min(m_UnitData.level, 2));

			for (int i = 0; i < m_FlagIcons.Length; i++)
			{
				m_FlagIcons[i].SetActive(i == index);
			}
		}

		private void OnUnitUpgraded(Unit in_Unit, Unit in_NewUnit)
		{
			try
			{
				// The old unit is being replaced, so the handler leaves it. Initialise then
				// subscribes to the new Building.
				in_Unit.OnUnitUpgrade -= OnUnitUpgraded;

				if(in_NewUnit != null && in_NewUnit.GetComponent<HexMenuContextObject>() != null)
				{
					// Only a new unit that carries a HexMenuContextObject becomes the menu's
					// context. Otherwise the button stays bound to the old data.
					parentMenu.contextObject = in_NewUnit.GetComponent<HexMenuContextObject>();
					Initialise();
				}
			}
			catch(System.Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
		}
	}
}
