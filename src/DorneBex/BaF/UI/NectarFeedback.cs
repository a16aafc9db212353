/*
 * Shows one of two warning objects for nectar shortage. Both are refreshed through UpdateFeedback,
 * once on enable and whenever any of four shortage events fires.
 */
using UnityEngine;
using DorneBex.BaF.Game;


namespace DorneBex.BaF.UI
{
    public class NectarFeedback : MonoBehaviour
    {
        [SerializeField]
        private GameObject                m_LowNectarFeedback;

        [SerializeField]
        private GameObject                m_NoNectarFeedback;

        private void OnEnable()
        {
            UpdateFeedback();

            // Each handler is removed before being added, so repeated enables do not register it
            // twice.
            NectarShortage.OnLowNectarWarningStarted    -= UpdateFeedback;
            NectarShortage.OnLowNectarWarningStarted    += UpdateFeedback;
            NectarShortage.OnLowNectarWarningEnded      -= UpdateFeedback;
            NectarShortage.OnLowNectarWarningEnded      += UpdateFeedback;
            NectarShortage.OnStarvationStarted          -= UpdateFeedback;
            NectarShortage.OnStarvationStarted          += UpdateFeedback;
            NectarShortage.OnStarvationEnded            -= UpdateFeedback;
            NectarShortage.OnStarvationEnded            += UpdateFeedback;
        }

        private void OnDisable()
        {
            NectarShortage.OnLowNectarWarningStarted    -= UpdateFeedback;
            NectarShortage.OnLowNectarWarningEnded      -= UpdateFeedback;
            NectarShortage.OnStarvationStarted          -= UpdateFeedback;
            NectarShortage.OnStarvationEnded            -= UpdateFeedback;
        }

        private void UpdateFeedback()
        {
            // Starvation takes precedence: when lowNectar and noNectar are both true, only the
            // no-nectar object is active.
            m_LowNectarFeedback.SetActive(NectarShortage.Instance().lowNectar && !NectarShortage.Instance().noNectar);
            m_NoNectarFeedback.SetActive(NectarShortage.Instance().noNectar);
        }
    }
}
