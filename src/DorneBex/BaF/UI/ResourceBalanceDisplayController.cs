/*
 * Shows whether one resource's balance is rising or falling by toggling two icons. The balance is
 * the level's current harvest rate minus its total sustenance cost for the configured resource
 * type. It is computed in Start and again on each resources-updated event for that type.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.UI
{
    public class ResourceBalanceDisplayController : MonoBehaviour
    {
        [SerializeField]
        protected FieldResource.ResourceType    m_ResourceType;

        [SerializeField]
        protected Image                         m_PositiveBalanceIcon;

        [SerializeField]
        protected Image                         m_NegativeBalanceIcon;

        private Level   m_Level;

        private void Start()
        {
            m_Level = Level.Instance();

            UpdateBalanceIcons();
        }

        private void OnEnable()
        {
            Level.OnResourcesUpdated    += OnResourcesUpdated;
        }

        private void OnDisable()
        {
            Level.OnResourcesUpdated    -= OnResourcesUpdated;
        }

        private void UpdateBalanceIcons()
        {
            float resourceBalance = Level.Instance().currentHarvestRate.GetResource(m_ResourceType) - Level.Instance().totalSustenanceCost.GetResource(m_ResourceType);

            // Exactly zero shows neither icon. Example: a harvest rate of 5 and a cost of 7 give
            // -2, so only the negative icon shows.
            m_NegativeBalanceIcon.gameObject.SetActive((resourceBalance < 0.0f));
            m_PositiveBalanceIcon.gameObject.SetActive((resourceBalance > 0.0f));
        }

        private void OnResourcesUpdated(FieldResource.ResourceType in_ResourceType, float in_NewAmount)
        {
            try
            {
                // Updates for other resource types are ignored.
                if (in_ResourceType == m_ResourceType)
                {
                    UpdateBalanceIcons();
                }
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }
    }
}
