/*
 * Each time the tab is enabled, plays the hex-menu sound and hides every enemy help button. After
 * 0.2 seconds of unscaled waiting, it re-enables the buttons one at a time with a short pause
 * between each, giving a staggered reveal.
 */
using DorneBex.Utils;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.UI
{
    public class EnemyHelpTabController : MonoBehaviour
	{
        [SerializeField]
        private EnemyHelpButton[] m_EnemyHelpButtons;

        /// <summary>
        /// Pause between enabling consecutive buttons; for example, 10 buttons take about 0.2 + 10
        /// × 0.03 = 0.5 seconds to appear.
        /// </summary>
        private float m_ButtonActivationDelay = 0.03f;

        private void OnEnable()
        {
            StartCoroutine(AnimateButtons());
        }

        private IEnumerator AnimateButtons()
        {
            AudioManager.PlaySound(SoundType.UI_HexMenu_Open, false);

            for(int i = 0; i < m_EnemyHelpButtons.Length; i++)
            {
                m_EnemyHelpButtons[i].gameObject.SetActive(false);
            }

            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.2f));

            for(int i = 0; i < m_EnemyHelpButtons.Length; i++)
            {
                m_EnemyHelpButtons[i].gameObject.SetActive(true);
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(m_ButtonActivationDelay));
            }
        }
    }
}
