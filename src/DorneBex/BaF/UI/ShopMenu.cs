/*
 * Shop menu that shows owned amounts of three premium items and shows online or offline honeydew
 * content depending on whether in-app purchasing is initialized. OnEnter pushes each current
 * amount through the same handler that PersistenceManager's change event uses, so the first
 * display and later updates take one path. That path is a coroutine that waits half a second,
 * writes the item's label, triggers its Notify animation, and plays a purchase sound when the
 * delta is nonzero.
 */
using DorneBex.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Config;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.UI
{
	public class ShopMenu : MenuBaseComponent
	{
		/// <summary>
		/// Tab indices for OpenTab, which passes them straight to the tab bar.
		/// </summary>
		public static readonly int KEYS_TAB = 0;
		public static readonly int DUNGBALL_TAB = 1;
		public static readonly int NINJAWASP_TAB = 2;
		public static readonly int LEVELPACKS_TAB = 3;
		public static readonly int HONEYDEW_TAB = 4;

		#region INSPECTOR REFERENCES

		[SerializeField] Text m_LockpickLabel;
		[SerializeField] Text m_DungBeetleBallLabel;
		[SerializeField] Text m_BlackNinjaWaspLabel;
        [SerializeField] GameObject m_HoneyDewOnlineContent;
        [SerializeField] GameObject m_HoneyDewOfflineContent;
        [SerializeField] Text m_ShopErrorLabel;
		[SerializeField] TabBarController m_TabBar;
		#endregion 
		#region API METHODS

		public override void OnEnter()
		{
			base.OnEnter();

			// A delta of 0 refreshes the label without playing the purchase sound.
			HandleOnPremiumItemAmountChanged(PremiumItemType.Key, PersistenceManager.GetPremiumItemAmount(PremiumItemType.Key), 0);
			HandleOnPremiumItemAmountChanged(PremiumItemType.DungBeetleBall, PersistenceManager.GetPremiumItemAmount(PremiumItemType.DungBeetleBall), 0);
			HandleOnPremiumItemAmountChanged(PremiumItemType.BlackNinjaWasp, PersistenceManager.GetPremiumItemAmount(PremiumItemType.BlackNinjaWasp), 0);

			// Removed first so re-entering the menu keeps only one subscription; OnExit removes it
			// again.
			PersistenceManager.OnPremiumItemAmountChanged -= HandleOnPremiumItemAmountChanged;
			PersistenceManager.OnPremiumItemAmountChanged += HandleOnPremiumItemAmountChanged;

            m_HoneyDewOfflineContent.SetActive(!UnityIAPIntegration.Instance.IsInitialized());
            m_HoneyDewOnlineContent.SetActive(UnityIAPIntegration.Instance.IsInitialized());
        }

		public override void OnExit()
		{
			base.OnExit();

			PersistenceManager.OnPremiumItemAmountChanged -= HandleOnPremiumItemAmountChanged;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
        }

		public void OpenTab(int in_Index)
		{
			m_TabBar.ActivateTab(in_Index);
		}

		IEnumerator UpdatePremiumItemAmount(PremiumItemType in_ItemType, int in_NewAmount, int in_Delta)
		{
			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(.5f));

			Text label = null;
			// Item types other than these three leave label null, so only the sound step can run.
			switch (in_ItemType)
			{
			case PremiumItemType.Key:
				label = m_LockpickLabel;
				break;
			case PremiumItemType.DungBeetleBall:
				label = m_DungBeetleBallLabel;
				break;
			case PremiumItemType.BlackNinjaWasp:
				label = m_BlackNinjaWaspLabel;
				break;
			}
			
			if (label != null)
			{
				label.text = in_NewAmount.ToString();
				label.GetComponent<Animator>().SetTrigger("Notify");	
			}
			
			if (in_Delta != 0)
			{
				AudioManager.PlaySound(SoundType.UI_PremiumItemPurchased_Medium, false);
			}
		}

		#endregion

		public void OnCancelPressed()
		{
			GetComponent<Animator>().SetTrigger("Close");
		}

		public void OnCloseAnimationFinished()
		{
			// Any exception from going back is passed to ExceptionHandler instead of propagating
			// to the caller.
			try
			{
				MenuManager.Instance().GoBack();
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		void HandleOnPremiumItemAmountChanged(PremiumItemType in_ItemType, int in_NewAmount, int in_Delta)
		{
			try
			{
				StartCoroutine(UpdatePremiumItemAmount(in_ItemType, in_NewAmount, in_Delta));
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}
	}
}
