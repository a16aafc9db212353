/*
 * Refills a tile's ResourceContainer after harvesting. Regeneration starts when the tile is below
 * full at Start or when the container is depleted. A regeneration effect is then spawned as a
 * child, and a coroutine waits m_RegenerationDelay. It then adds m_RegenerationRate once per
 * second until the sum reaches 1, and sets the level to full in one step. Reaching full from any
 * source stops the coroutine and removes the effect. For resource types that the global harvest
 * parameters mark as infinite, every change that leaves the container not full resets that
 * resource to its initial amount.
 */
using UnityEngine;
using System.Collections;
using DorneBex.Utils;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Game
{
    [RequireComponent(typeof(HexTile))]
    [RequireComponent(typeof(ResourceContainer))]

    public class RegenerateResources : MonoBehaviour
    {
        [SerializeField]
        float m_RegenerationRate;

        [SerializeField]
        float m_RegenerationDelay = 1;

        [SerializeField]
        RegenerationEffectController m_EffectPrefab;
        /// <summary>
        /// Child effect that exists only while regenerating.
        /// </summary>
        RegenerationEffectController m_EffectInstance;
        /// <summary>
        /// Guards against a second Regenerate coroutine; it also ends the loop early when cleared.
        /// </summary>
        private bool m_IsRegenerating = false;

        private bool m_IsInfinite;
        private FieldResource.ResourceType m_RecourceType;

        ResourceContainer m_ResourceContainer;

        void Start()
        {
            m_ResourceContainer = GetComponent<ResourceContainer>();
            m_ResourceContainer.OnAllResourcesDepleted += OnAllResourcesDepleted;
            m_ResourceContainer.OnAllResourcesFull += OnAllResourcesFull;
            m_ResourceContainer.OnAvailableResourcesChanged += OnAvailableResourcesChanged;


            m_RecourceType = GetComponent<HexTile>().resourceType;
            // For None, the harvest parameter lookup is skipped and the tile is treated as finite.
            m_IsInfinite = m_RecourceType != FieldResource.ResourceType.None && GameParams.globalParameters.GetHarvestParameters(m_RecourceType).isInfinite;
            // A container that is already full waits for depletion before regenerating.
            if (m_ResourceContainer.GetAvailableResourceLevel() < 1.0f)
            {
                StartRegenerating();
            }
        }

        void OnDestroy()
        {
            if (this != null)
            {
                if (m_ResourceContainer != null)
                {
                    m_ResourceContainer.OnAllResourcesDepleted -= OnAllResourcesDepleted;
                    m_ResourceContainer.OnAllResourcesFull -= OnAllResourcesFull;
                    m_ResourceContainer.OnAvailableResourcesChanged -= OnAvailableResourcesChanged;
                }

                // Stops Regenerate, so it cannot touch the container after this component is
                // destroyed.
                StopAllCoroutines();
            }
        }

        void StartRegenerating()
        {
            // Only one effect is created, even if StartRegenerating is called again while one
            // exists.
            if (m_EffectInstance == null && m_EffectPrefab != null)
            {
                m_EffectInstance = Instantiate(m_EffectPrefab);
                m_EffectInstance.transform.parent = transform;
                m_EffectInstance.transform.localPosition = Vector3.zero;
            }
            // Depletion during a running regeneration keeps the existing timer instead of
            // restarting it.
            if (m_IsRegenerating == false)
            {
                StartCoroutine(Regenerate());
            }
        }

        void StopRegenerating()
        {
            // Stops every coroutine on this component, including Regenerate when it is called from
            // inside it.
            StopAllCoroutines();
            m_IsRegenerating = false;
            if (m_EffectInstance != null)
            {
                Destroy(m_EffectInstance.gameObject);
                m_EffectInstance = null;
            }
        }

        /// <summary>
        /// Total time is the delay plus ceil(1/rate) whole seconds. Example: rate 0.25 with delay 1
        /// counts 0.25, 0.5, 0.75 and 1.0, then fills after 5 s.
        /// </summary>
        IEnumerator Regenerate()
        {
            m_IsRegenerating = true;
            yield return new WaitForSeconds(m_RegenerationDelay);
            float resourceLevel = 0.0f;
            do
            {
                yield return new WaitForSeconds(1.0f);
                resourceLevel += m_RegenerationRate;
            } while (resourceLevel < 1.0f && m_IsRegenerating == true);
            // The level jumps to full from wherever harvesting left it.
            m_ResourceContainer.SetAvailableResourceLevel(1.0f);
            StopRegenerating();
        }

        void OnAllResourcesDepleted(ResourceContainer in_ResourceContainer)
        {
            try
            {
                StartRegenerating();
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
        void OnAllResourcesFull(ResourceContainer in_ResourceContainer)
        {
            try
            {
                m_IsRegenerating = false;
                StopRegenerating();
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        void OnAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue)
        {
            try
            {
                // Finite resources are left to the depletion and regeneration cycle.
                if(m_IsInfinite == false)
                {
                    return;
                }

                // Infinite resources are topped back to initialResourceAmount after any change
                // that leaves them short, so harvesting never drains them.
                if (m_ResourceContainer.AllResourcesFull() == false)
                {
                    m_ResourceContainer.SetAvailableResources(m_RecourceType, GameParams.globalParameters.GetHarvestParameters(m_RecourceType).initialResourceAmount);
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

    }
}
