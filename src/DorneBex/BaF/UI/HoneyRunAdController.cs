using UnityEngine;
using UnityEngine.Events;
using DorneBex.BaF.UnityServices;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using DorneBex;
using System.Collections.Generic;

namespace DorneBex.BaF.UI
{
	public class HoneyRunAdController : MonoBehaviour
	{
		private Animator m_Animator;

        [SerializeField]
		private string m_AndroidAppId = "YOUR_ANDROID_APP_ID";
		[SerializeField]
		private string m_IOSAppId = "YOUR_IOS_APP_ID";
		[SerializeField]
		private string m_WindowsStoreId = "YOUR_WINDOWS_STORE_ID";

		private string m_WSA_URL = "http://download.games-studio.example/callback.pl?g=7&p=4&t=asd&d=";
		private string m_iOS_URL = "http://download.games-studio.example/callback.pl?g=3&p=4&t=asd&d=";
		private string m_Android_URL = "http://download.games-studio.example/callback.pl?g=4&p=4&t=asd&d=";

        private string m_Fallback_URL = "http://games-studio.example/game/beefense";

        [SerializeField]
        private string m_ShowAfterLevelCompleted = "BorderToKingdom";

        private void Start ()
		{
			PersistenceManager.SetHoneyRunAdClicked(false);
			m_Animator = GetComponent<Animator>();
		}

		public void HoneyRunAdButtonPressed()
		{
			PersistenceManager.SetHoneyRunAdClicked(true);

			// Hide button:
			Hide();

			// Send analytics:
			Dictionary<string, object> dict = new Dictionary<string, object>();
            UnityAnalyticsIntegration.CustomEvent(UnityAnalyticsIntegration.EVENT_HONEY_RUN_AD_CLICKED,dict);

			string url = m_Fallback_URL;
#if UNITY_ANDROID
			url = m_Android_URL;
#elif UNITY_IOS
			url = m_iOS_URL;
#elif UNITY_WSA
			url = m_WSA_URL;
#endif

			url = url + DeviceIDUtils.GetUniqueDeviceID() + "&a=" + DeviceIDUtils.GetSuperUniqueDeviceID();

			WWW www = new WWW(url);

			Application.OpenURL(m_Fallback_URL);
		}



		public void Hide()
		{
			m_Animator.ResetTrigger("MoveIn");
			m_Animator.SetTrigger("MoveOut");
		}
	}
}
