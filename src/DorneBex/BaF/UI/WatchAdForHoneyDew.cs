/*
 * Honey-dew reward button for video ads. Start calls UpdateButton, which hides the button.
 * AnimateReward waits two scaled seconds, then adds m_Reward honey dew and counts one video
 * impression.
 */
using UnityEngine;
using System.Collections;

using DorneBex.BaF.Persistence;


namespace DorneBex.BaF.UI
{
	public class WatchAdForHoneyDew : MonoBehaviour
	{
		[SerializeField]
		private GameObject		m_Button;
		[SerializeField]
		private int				m_Reward = 50;
		[SerializeField]
		private int				m_MaxVideoImpressionsPerDay = 3;


		private void Start()
		{
			UpdateButton();
		}

		private void OnDisable()
		{
		}

		public void ShowAd()
		{
		}


		private IEnumerator AnimateReward()
		{
			// WaitForSeconds uses scaled time, so a time scale of zero holds the reward back.
			yield return new WaitForSeconds(2f);

			PersistenceManager.AddHoneyDew(m_Reward);
			PersistenceManager.IncreaseVideoAdImpressionCount();
		}

		private void UpdateButton()
		{
			m_Button.SetActive (false);
		}
	}
}
