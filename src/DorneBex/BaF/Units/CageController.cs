/*
 * Lets the player tap a cage to free the worker bee it belongs to. With at least one key in stock
 * it shows the open-cage dialog; otherwise it offers to open the shop's key tab. Gesture handling
 * is subscribed only while the component is enabled.
 */
using System;
using UnityEngine;

using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using DorneBex.BaF.UnityServices;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;

namespace DorneBex.BaF.Units
{
	public class CageController : MonoBehaviour 
	{

        private void OnEnable()
        {
            GestureManager.OnGestureDetected -= this.OnGestureDetected;
            GestureManager.OnGestureDetected += this.OnGestureDetected;
        }

        private void OnDisable()
        {
            GestureManager.OnGestureDetected -= this.OnGestureDetected;
        }

        private void OpenKeyShop()
		{
			ShopMenu menu = MenuManager.Instance().OpenMenu(MenuID.Shop) as ShopMenu;
			menu.OpenTab(ShopMenu.KEYS_TAB);
		}

        private void OnGestureDetected(Gesture in_Gesture)
		{
			try
			{
				// Only taps whose raycast hit this object's own collider are handled; every other
				// gesture returns early.
				if (in_Gesture.type != Gesture.Type.Tap)
					return;

				if (in_Gesture.raycastData.collider == null)
					return;

				if (in_Gesture.raycastData.collider.gameObject != gameObject)
					return;

				if (PersistenceManager.GetPremiumItemAmount(DorneBex.BaF.Premium.PremiumItemType.Key) > 0)
				{
					ModalDialogManager.Create(
						ModalDialogType.OpenCage,
						OnOpenCageDialogResult,
						ButtonConfigType.None,
						string.Empty
						);
				}
				else
				{
					ModalDialogManager.Create(
						OnPurchaseLockpicksDialogResult,
						ButtonConfigType.YesNo,
						I2.Loc.ScriptLocalization.ModalDlg_OutOfLockpicks.Message
						);
				}
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

        /// <summary>
        /// On Yes, frees the bee found in the parents, takes one key and sends an analytics event
        /// whose level id is built as, for example, Level_7 for level number 7. If no WorkerBee is
        /// found, no key is spent.
        /// </summary>
        private void OnOpenCageDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			try
			{
				if (in_Result == ModalDialogResult.Yes)
				{
					WorkerBee bee = GetComponentInParent <WorkerBee>();
					if (bee != null)
					{
						bee.ReleaseFromCage();
                        PersistenceManager.RemovePremiumItems(PremiumItemType.Key, 1);

                        string eventName = UnityAnalyticsIntegration.EVENT_CAGE_OPENED_WITH_LOCKPICK;
                        System.Collections.Generic.Dictionary<string, object> eventParams = new System.Collections.Generic.Dictionary<string, object>();
                        eventParams.Add(UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Game.Level.Instance().CurrentLevelFile.levelNumber);
                        UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);
					}
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		/// <summary>
		/// Answering anything but Yes just closes the dialog without opening the shop.
		/// </summary>
		private void OnPurchaseLockpicksDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			try
			{
				if (in_Result == ModalDialogResult.Yes)
					OpenKeyShop();
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}
	}
}
