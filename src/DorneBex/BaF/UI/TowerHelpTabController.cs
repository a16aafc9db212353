/*
 * Staggered reveal of the tower help buttons. Each time the object is enabled, a coroutine plays
 * the hex-menu open sound, hides every button and arrow, waits 0.2 seconds through TimeUtils, then
 * shows the buttons one by one with m_ButtonActivationDelay between them.
 */
using UnityEngine;
using System.Collections;

using DorneBex.BaF.Units;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;

using DorneBex.Utils;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.UI
{
	public class TowerHelpTabController : MonoBehaviour
	{
		[SerializeField]
		private TowerHelpButton[]     m_TowerHelpButtons;
		[SerializeField]
		private GameObject[]          m_Arrows;


		private float				  m_ButtonActivationDelay = 0.03f;


		private void OnEnable()
		{
			StartCoroutine(AnimateButtons());
		}

		private void Update()
		{
		}


		private IEnumerator AnimateButtons()
		{
			AudioManager.PlaySound(SoundType.UI_HexMenu_Open, false, 1.0f);
			for (int i = 0; i < m_TowerHelpButtons.Length; i++)
			{
				m_TowerHelpButtons[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < m_Arrows.Length; i++)
			{
				m_Arrows[i].SetActive(false);
			}

			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.2f));

			for (int i = 0; i < m_TowerHelpButtons.Length; i++)
			{
				m_TowerHelpButtons[i].gameObject.SetActive(true);

				// Arrows pair with buttons from the seventh button on: button 6 shows arrow 0,
				// button 7 shows arrow 1, and so on.
				if (i >= 6)
				{
					m_Arrows[i - 6].SetActive(true);
				}

				yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(m_ButtonActivationDelay));
			}
		}
	}
}
