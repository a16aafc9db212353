/*
 * Tracks timed research paid for with HoneyDew through a single scene instance reached by static
 * methods. StartResearch checks the balance and creates a Countdown under the item id. It saves
 * that countdown, keeps it in a dictionary and charges the price. When the instance wakes, the
 * saved countdowns of every known research item are loaded again. A coroutine polls all countdowns
 * once per pass, raising update events and, at zero seconds, the finished event. Skipping charges
 * a price from the remaining seconds and raises the skipped event, which shares one handler with
 * finishing: it unlocks the reward, queues the item for a completion dialog and deletes the
 * countdown.
 */
namespace DorneBex.BaF.Premium
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;

	using Config;
	using Audio;
	using Persistence;
	using UI;
	using UnityServices;
	using static Utils.SystemTime;

	/// <summary>
	/// A manager for purchases that are unlocked and processed with HoneyDew.
	/// </summary>
	public class PremiumPurchaseManager : MonoBehaviour {
		//---------------------------------------------------------------------
		// Delegates
		//---------------------------------------------------------------------
		public delegate void DelegateResearchCountdownFinished(string in_CountdownID);
		public delegate void DelegateResearchCountdownSkipped(string in_CountdownID);
		/// <summary>
		/// in_NormalizedElapsedTime carries the countdown's GetNormalizedTimeFill value, passed
		/// alongside the whole remaining seconds.
		/// </summary>
		public delegate void DelegateResearchCountdownUpdated(string in_CountdownID, int in_RemainingSeconds, float in_NormalizedElapsedTime);
		public delegate void DelegateResearchStarted(ResearchItem in_ResearchItem);

		//---------------------------------------------------------------------
		// Events
		//---------------------------------------------------------------------
		public static event DelegateResearchCountdownSkipped	OnResearchCountdownSkipped;
		/// <summary>
		/// Raised by the polling coroutine on each pass that finds a countdown at or below zero
		/// seconds; the manager's own handler removes that countdown, so it is not found on the
		/// next pass.
		/// </summary>
		public static event DelegateResearchCountdownFinished	OnResearchCountdownFinished;
		public static event DelegateResearchCountdownUpdated	OnResearchCountdownUpdated;
		public static event DelegateResearchStarted				OnResearchStarted;

		//---------------------------------------------------------------------
		// Members
		//---------------------------------------------------------------------
		private static PremiumPurchaseManager g_Instance = null;
		/// <summary>
		/// Keyed by research item id. Each entry is also persisted through Countdown.Save so
		/// Initialise can reload it, and RemoveResearchCountdown deletes both copies together.
		/// </summary>
		private Dictionary<string, Countdown> m_ResearchItemCountdowns = new Dictionary<string, Countdown>();
		/// <summary>
		/// Filled by the finished handler in completion order and drained one item per
		/// ShowDelayedResearchCompleteDialog run.
		/// </summary>
		private Queue<ResearchItem> m_CompletedResearches = new Queue<ResearchItem>();
		/// <summary>
		/// Cleared while a completion dialog is pending or open, and set again when that dialog
		/// reports any result.
		/// </summary>
		private bool m_CanShowResearchCompletedDialog = true;
		private bool m_FirstMessage = true;
		private bool m_FirstMessageAfterStart = true;

		//---------------------------------------------------------------------
		// Setup
		//---------------------------------------------------------------------
		private void Awake() {
			// The first instance claims the static slot and loads state. Later copies are
			// destroyed at once, so countdowns are never loaded twice and the handlers are never
			// subscribed twice.
			if (g_Instance == null) {
				g_Instance = this;
				Initialise();
			}
			else {
				DestroyImmediate(gameObject);
			}
		}

		private void OnDestroy() {
			// Only the live instance clears the slot, so destroying a rejected duplicate leaves
			// the real manager reachable.
			if (g_Instance == this) {
				g_Instance = null;
			}

			OnResearchCountdownFinished -= HandleResearchCountdownFinished;
			OnResearchCountdownSkipped -= HandleResearchCountdownFinished;

			// Ends the polling loop together with any dialog delay that is still waiting.
			StopAllCoroutines();
		}

		private void Update() {
			if (m_CanShowResearchCompletedDialog && m_CompletedResearches.Count > 0) {
				StartCoroutine(ShowDelayedResearchCompleteDialog(1f));
			}
		}

		//---------------------------------------------------------------------
		// Actions
		//---------------------------------------------------------------------
		public static bool StartResearch(ResearchItem in_ResearchItem) {
			// The id keys both the dictionary and the saved countdown, so an item without one is
			// rejected before anything is charged.
			if (string.IsNullOrEmpty(in_ResearchItem.id)) {
				Debug.LogError("ResearchItem has no name: " + in_ResearchItem);
				return false;
			}

			int originalPrice = 0;
			int originalTime  = 0;

			// The price and time of a permanent upgrade come from the entry at the currently
			// unlocked level index. A level outside 0..levels.Length-1, for example when every
			// level is already unlocked, returns false and charges nothing.
			if (in_ResearchItem is PermanentUpgradeItem) {
				PermanentUpgradeItem upgradeItem = in_ResearchItem as PermanentUpgradeItem;
				int upgradeLevel = PersistenceManager.GetUnlockedPermanentUpgradeLevel(upgradeItem.upgradeType);

				if (upgradeLevel >= 0 && upgradeLevel < upgradeItem.levels.Length) {
					originalPrice = upgradeItem.levels[upgradeLevel].price;
					originalTime = upgradeItem.levels[upgradeLevel].unlockTime;

					/*Adding temp code*/
					originalTime = -1;
				}
				else {
					return false;
				}
			}
			else {
				originalPrice = in_ResearchItem.price;
				originalTime = in_ResearchItem.unlockTime;
				/*Adding temp code*/
				originalTime = -1;
			}

			// The balance must cover the price, and the id must not already have a countdown, so
			// one item can't run two researches at once; failing either check returns false with
			// no charge.
			if (PersistenceManager.GetHoneyDewAmount() >= originalPrice) {
				if (g_Instance != null && !g_Instance.m_ResearchItemCountdowns.ContainsKey(in_ResearchItem.id)) {
					PermanentUpgradeItem.UpgradeLevelData data = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.ResearchSpeed);

					//Apply time reducer
					originalTime -= (int)(originalTime * data.percentage);

					Countdown newResearchCountdown = new Countdown(originalTime);
					// The countdown is persisted and registered before the currency is removed,
					// and listeners only hear of a start that was fully set up.
					newResearchCountdown.Save(in_ResearchItem.id);
					g_Instance.m_ResearchItemCountdowns.Add(in_ResearchItem.id, newResearchCountdown);
					PersistenceManager.RemoveHoneyDew(originalPrice);

					if (OnResearchStarted != null) {
						OnResearchStarted(in_ResearchItem);
					}

					return true;
				}
			}

			return false;
		}

		public static bool SkipResearch(ResearchItem in_ResearchItem) {
			if (string.IsNullOrEmpty(in_ResearchItem.id)) {
				Debug.LogError("ResearchItem has no name: " + in_ResearchItem);
				return false;
			}

			// Without a running countdown for this id there is nothing to skip, and the method
			// returns false.
			Countdown researchItemCountdown = GetResearchItemCountdown(in_ResearchItem.id);

			if (researchItemCountdown != null) {
				int skipPrice = GetResearchSkipPrice(researchItemCountdown.GetRemainingSeconds());

				// The currency is removed and the skipped event raised, but the countdown is not
				// removed here. The finished handler subscribed to that event unlocks the reward
				// and deletes it.
				if (PersistenceManager.GetHoneyDewAmount() >= skipPrice) {
					PersistenceManager.RemoveHoneyDew(skipPrice);

					if (OnResearchCountdownSkipped != null) {
						OnResearchCountdownSkipped(in_ResearchItem.id);
					}
                    // Tower upgrades report their upgrade type; every other research type reports
                    // its id under the permanent-upgrade parameter.
                    if (in_ResearchItem is TowerUpgradeItem)
                    {
                        string eventName = UnityAnalyticsIntegration.EVENT_TOWER_UPGRADE_RESEARCH_TIME_SKIPPED;
                        Dictionary<string, object> otherParams = new Dictionary<string, object>();
                        otherParams.Add(UnityAnalyticsIntegration.PARAMETER_TOWER_UPGRADE_TYPE, (in_ResearchItem as TowerUpgradeItem).upgradeType.ToString());
                        UnityAnalyticsIntegration.CustomEvent(eventName, otherParams);
                    }
                    else
                    {
                        string eventName = UnityAnalyticsIntegration.EVENT_PERMANENT_UPGRADE_RESEARCH_TIME_SKIPPED;
                        Dictionary<string, object> otherParams = new Dictionary<string, object>();
                        otherParams.Add(UnityAnalyticsIntegration.PARAMETER_PERMANENT_UPGRADE_TYPE, in_ResearchItem.id);
                        UnityAnalyticsIntegration.CustomEvent(eventName, otherParams);
                    }
					return true;
				}
			}

			return false;
		}

		public static Countdown GetResearchItemCountdown(string in_ID) {
			// Returns null both when no manager exists and when the id has no countdown.
			if (g_Instance != null && g_Instance.m_ResearchItemCountdowns.ContainsKey(in_ID)) {
				return g_Instance.m_ResearchItemCountdowns[in_ID];
			}

			return null;
		}

		public static bool PurchasePremiumItemPackage(PremiumItemPackage in_Package) {
			// The items are granted before the price is removed, and false means nothing changed.
			if (PersistenceManager.GetHoneyDewAmount() >= in_Package.price) {
				PersistenceManager.AddPremiumItems(in_Package.type, in_Package.amount);
				PersistenceManager.RemoveHoneyDew(in_Package.price);

                string eventName = string.Empty;
                switch (in_Package.type)
                {
                    case PremiumItemType.Key:
                        eventName = UnityAnalyticsIntegration.EVENT_KEYS_PURCHASED;
                        break;
                    case PremiumItemType.DungBeetleBall:
                        eventName = UnityAnalyticsIntegration.EVENT_DUNG_BEETLE_BALL_PURCHASED;
                        break;
                    case PremiumItemType.BlackNinjaWasp:
                        eventName = UnityAnalyticsIntegration.EVENT_BLACK_NINJA_WASP_PURCHASED;
                        break;
                }

                Dictionary<string, object> purchaseParams = new Dictionary<string, object>();
                // The amount is sent as a string parameter under the event chosen from the package
                // type.
                purchaseParams.Add(UnityAnalyticsIntegration.PARAMETER_AMOUNT, in_Package.amount.ToString());
                UnityAnalyticsIntegration.CustomEvent(eventName, purchaseParams);
				return true;
			}

			return false;
		}

		public static bool IsResearchActive<T>() where T : ResearchItem {
			// Each active id is looked up in the premium item database, and the method returns
			// true as soon as one resolves to a T or a subclass of it.
			if (g_Instance == null) {
				return false;
			}

			foreach (var Entry in g_Instance.m_ResearchItemCountdowns) {
				ResearchItem researchItem = GameParams.premiumItemDB.GetResearchItem(Entry.Key);

				if (researchItem is T) {
					return true;
				}
			}

			return false;
		}

        public static bool IsResearchActive(ResearchItem in_Item) {
            // Matches by id only, and a null item gives false.
            if (in_Item != null && g_Instance != null) {
                foreach (var Entry in g_Instance.m_ResearchItemCountdowns)
                {
                    if (Entry.Key == in_Item.id)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

		public static int GetResearchSkipPrice(int in_RemainingResearchTime) {
			// Multiplies the remaining seconds by the global rate, truncates, and charges at least
			// 1. At the default rate of 0.05, 300 s costs 15, while 10 s gives 0.5, truncated to 0
			// and raised to 1. Zero or negative remaining time also costs 1.
			return Mathf.Max((int)(GameParams.globalParameters.researchTimeToHoneyDewConversionRate * in_RemainingResearchTime), 1);
		}

		//---------------------------------------------------------------------
		// Utility
		//---------------------------------------------------------------------
		private void Initialise() {
			// check for countdowns
			ResearchItem[] researchItems = GameParams.premiumItemDB.allResearchItems;

			// Items with no saved countdown are skipped, so only research that was running before
			// comes back.
			foreach (ResearchItem researchItem in researchItems) {
				Countdown researchItemCountdown = Countdown.LoadCountdown(researchItem.id);

				if (researchItemCountdown != null) {
					m_ResearchItemCountdowns.Add(researchItem.id, researchItemCountdown);
				}
			}

			// The events are static, so removing the handler before adding it keeps exactly one
			// registration if this runs again.
			OnResearchCountdownFinished -= HandleResearchCountdownFinished;
			OnResearchCountdownFinished += HandleResearchCountdownFinished;
			// Skipping reuses the finished handler, so a skipped item is unlocked and cleaned up
			// exactly as if it had run out.
			OnResearchCountdownSkipped -= HandleResearchCountdownFinished;
			OnResearchCountdownSkipped += HandleResearchCountdownFinished;

			StartCoroutine(UpdateCountdowns());
		}

		private void RemoveResearchCountdown(string in_ID) {
			if (m_ResearchItemCountdowns.ContainsKey(in_ID)) {
				Countdown.DeleteSerializedCountdown(in_ID);
				m_ResearchItemCountdowns.Remove(in_ID);
			}
		}

		//---------------------------------------------------------------------
		// IEnumerators
		//---------------------------------------------------------------------
		private IEnumerator UpdateCountdowns() {
			while (true) {
				// Iterates over a snapshot because finished handlers remove entries from the live
				// dictionary during the loop, and enumerating the live dictionary would then
				// throw.
				Dictionary<string, Countdown> copy = new Dictionary<string, Countdown>(m_ResearchItemCountdowns);

				foreach (KeyValuePair<string, Countdown> pair in copy) {
					Countdown countdown = pair.Value;

					if (countdown != null) {
						if (OnResearchCountdownUpdated != null) {
							OnResearchCountdownUpdated(pair.Key, countdown.GetRemainingSeconds(), countdown.GetNormalizedTimeFill());
						}

						if (countdown.GetRemainingSeconds() <= 0) {
							if (OnResearchCountdownFinished != null) {
								OnResearchCountdownFinished(pair.Key);
							}
						}
					}
				}

				// Waits through the unscaled-wait helper between passes, so the update events
				// arrive roughly once per second.
				yield return StartCoroutine(DorneBex.Utils.TimeUtils.WaitForSecondsUnscaled(1f));
			}
		}

		private IEnumerator ShowDelayedResearchCompleteDialog(float in_Delay) {
			m_CanShowResearchCompletedDialog = false;
			yield return StartCoroutine(DorneBex.Utils.TimeUtils.WaitForSecondsUnscaled(in_Delay));

			// Dequeue throws on an empty queue, so at least one completed research must be queued
			// by the time the delay ends.
			ResearchItem researchItem = m_CompletedResearches.Dequeue();
			// The result callback restores m_CanShowResearchCompletedDialog when the dialog is
			// answered.
			ResearchCompletedDialog dialog = ModalDialogManager.Create(ModalDialogType.ResearchCompleted, HandleResearchCompletedDialogResult, ButtonConfigType.None) as ResearchCompletedDialog;
			dialog.researchItem = researchItem;
		}

		//---------------------------------------------------------------------
		// Event Callbacks
		//---------------------------------------------------------------------
		private void HandleResearchCountdownFinished(string in_CountdownID) {
			try {
				ResearchItem researchItem = GameParams.premiumItemDB.GetResearchItem(in_CountdownID);

				if (researchItem != null) {
					// Tower research unlocks the tower itself, while permanent research advances
					// its upgrade to the next level.
					if (researchItem is TowerUpgradeItem) {
						TowerUpgradeItem towerUpgradeItem = researchItem as TowerUpgradeItem;
						PersistenceManager.UnlockTower(towerUpgradeItem.upgradeType);
					}
					else if (researchItem is PermanentUpgradeItem) {
						PermanentUpgradeItem permanentUpgradeItem = researchItem as PermanentUpgradeItem;
						PersistenceManager.UnlockNextPermanentUpgradeLevel(permanentUpgradeItem.upgradeType);

						//Analytics
						string eventName = UnityAnalyticsIntegration.EVENT_PERMANENT_UPGRADE_UNLOCKED;
						Dictionary<string, object> otherParams = new Dictionary<string, object>();
						// The level is read after unlocking, so the parameter is the type name
						// joined with the new level: a type named X moving up to level 2 is sent
						// as "X2".
						otherParams.Add(UnityAnalyticsIntegration.PARAMETER_PERMANENT_UPGRADE_TYPE, permanentUpgradeItem.upgradeType.ToString() + PersistenceManager.GetUnlockedPermanentUpgradeLevel(permanentUpgradeItem.upgradeType).ToString());
						UnityAnalyticsIntegration.CustomEvent(eventName, otherParams);
					}

					m_CompletedResearches.Enqueue(researchItem);
				}

				// The countdown is removed even when the id has no database entry, so an unknown
				// id stops firing after one pass.
				RemoveResearchCountdown(in_CountdownID);
			}
			catch (Exception e) {
				// Exceptions go to the shared handler rather than escaping into the coroutine loop
				// or the SkipResearch caller.
				DorneBex.Utils.ExceptionHandler.HandleException(e);
			}
		}

		private void HandleResearchCompletedDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result) {
			try {
				// The flag is reopened whatever result the dialog returns.
				m_CanShowResearchCompletedDialog = true;
			}
			catch (Exception e) {
				DorneBex.Utils.ExceptionHandler.HandleException(e);
			}
		}
	}
}
