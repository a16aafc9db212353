/*
 * Keeps a per-type stock of field resources, each with its own capacity, and lets other objects
 * add, remove, set or move stock between containers while listening through events. Every mutator
 * clamps the stored amount into the range zero to capacity. It then raises
 * OnAvailableResourcesChanged (or OnResourceCapacityChanged for capacity edits), followed by
 * OnAllResourcesDepleted and OnAllResourcesFull whenever those states hold after the call, not
 * only when they are first reached. Package-wide operations loop over FieldResource.GetTypes() and
 * call the single-type methods, so events fire once per type. A container on a hex tile whose
 * harvest parameters mark it infinite never loses stock through RemoveResources.
 */
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Game
{
    public class ResourceContainer : MonoBehaviour
    {
        /// <summary>
        /// Set in Start from the hex tile's harvest parameters; while it is true, RemoveResources
        /// hands out whatever is asked and leaves stock unchanged.
        /// </summary>
        private bool m_IsInfinite;
        private bool m_IsHexTile;

        [Tooltip("Available Resources")]
        [SerializeField]
        private ResourcePackage m_AvailableResources = new ResourcePackage();

        [Tooltip("Maximum Capacity For All Available Resources")]
        [SerializeField]
        private ResourcePackage m_ResourceCapacities = new ResourcePackage();

        /// <summary>
        /// Its in_NewValue is the stored amount read back after the clamped write.
        /// </summary>
        public event DelegateAvailableResourcesChanged OnAvailableResourcesChanged;
        public event DelegateResourceCapacityChanged OnResourceCapacityChanged;
        public event DelegateAllResourcesDepleted OnAllResourcesDepleted;
        public event DelegateAllResourcesFull OnAllResourcesFull;

        /// <summary>
        /// Runs once before the first frame, so removals made earlier take the non-infinite path.
        /// Containers without a HexTile keep m_IsInfinite false.
        /// </summary>
        private void Start()
        {
            HexTile tile = GetComponent<HexTile>();
            if (tile == null)
            {
                return;
            }

            m_IsHexTile = true;
            m_IsInfinite = GameParams.globalParameters.GetHarvestParameters(tile.resourceType).isInfinite;
        }

        public float GetAvailableResources(FieldResource.ResourceType in_ResourceType)
        {
            return m_AvailableResources.GetResource(in_ResourceType);
        }

        public float GetResourceCapacity(FieldResource.ResourceType in_ResourceType)
        {
            return m_ResourceCapacities.GetResource(in_ResourceType);
        }

        /// <summary>
        /// Free space for one type, floored at zero; for example, capacity 10 with 7 stored gives
        /// 3.
        /// </summary>
        public float GetRemainingResourceCapacity(FieldResource.ResourceType in_ResourceType)
        {
            return Mathf.Max(0, GetResourceCapacity(in_ResourceType) - GetAvailableResources(in_ResourceType));
        }

        /// <summary>
        /// Takes at most what is stored: with 4 stored and 10 asked, stock drops to 0 and 4 is
        /// returned. The return value is what the caller actually received.
        /// </summary>
        public float RemoveResources(FieldResource.ResourceType in_ResourceType, float in_Amount)
        {
            if (m_IsInfinite)
            {
                return in_Amount;
            }

            float currentAmount = m_AvailableResources.GetResource(in_ResourceType);
            float amount = Mathf.Min(currentAmount, in_Amount);

            m_AvailableResources.SetResource(in_ResourceType, currentAmount - amount);
            if (OnAvailableResourcesChanged != null)
            {
                OnAvailableResourcesChanged(this, in_ResourceType, m_AvailableResources.GetResource(in_ResourceType));
            }

            // With every capacity at zero the container counts as both depleted and full, so both
            // events fire on the same call.
            if (AllResourcesDepleted() && OnAllResourcesDepleted != null)
            {
                OnAllResourcesDepleted(this);
            }

            if (AllResourcesFull() && OnAllResourcesFull != null)
            {
                OnAllResourcesFull(this);
            }

            return amount;
        }

        /// <summary>
        /// Fills up to capacity and drops the excess; the infinite flag is not consulted here.
        /// Returns the new stored total for the type, not the amount added: with capacity 10 and 7
        /// stored, adding 5 stores and returns 10.
        /// </summary>
        public float AddResources(FieldResource.ResourceType in_ResourceType, float in_Amount)
        {
            float capacity = GetResourceCapacity(in_ResourceType);
            float available = GetAvailableResources(in_ResourceType);
            float amount = Mathf.Min(available + in_Amount, capacity);

            m_AvailableResources.SetResource(in_ResourceType, amount);
            if (OnAvailableResourcesChanged != null)
            {
                OnAvailableResourcesChanged(this, in_ResourceType, m_AvailableResources.GetResource(in_ResourceType));
            }

            if (AllResourcesDepleted() && OnAllResourcesDepleted != null)
            {
                OnAllResourcesDepleted(this);
            }

            if (AllResourcesFull() && OnAllResourcesFull != null)
            {
                OnAllResourcesFull(this);
            }

            return amount;
        }

        /// <summary>
        /// Each type's amount from the package goes through the clamped single-type add, so any
        /// excess beyond capacity is lost per type.
        /// </summary>
        public void AddResources(ResourcePackage in_ResourcePackage)
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                AddResources(type, in_ResourcePackage.GetResource(type));
            }
        }

        /// <summary>
        /// Asks each type to remove its full stock; on an infinite container nothing changes.
        /// </summary>
        public void RemoveAllResources()
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                RemoveResources(type, GetAvailableResources(type));
            }
        }

        public void RemoveResources(ResourcePackage in_ResourcePackage)
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                RemoveResources(type, in_ResourcePackage.GetResource(type));
            }
        }

        public void SetAvailableResources(ResourcePackage in_ResourcePackage)
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                SetAvailableResources(type, in_ResourcePackage.GetResource(type));
            }
        }

        /// <summary>
        /// Clamps to the range zero to capacity: with capacity 10, a request of 12 stores 10 and a
        /// request of -3 stores 0.
        /// </summary>
        public void SetAvailableResources(FieldResource.ResourceType in_ResourceType, float in_Value)
        {
            float amount = Mathf.Max(0, Mathf.Min(in_Value, m_ResourceCapacities.GetResource(in_ResourceType)));
            m_AvailableResources.SetResource(in_ResourceType, amount);

            if (OnAvailableResourcesChanged != null)
            {
                OnAvailableResourcesChanged(this, in_ResourceType, m_AvailableResources.GetResource(in_ResourceType));
            }

            if (AllResourcesDepleted() && OnAllResourcesDepleted != null)
            {
                OnAllResourcesDepleted(this);
            }

            if (AllResourcesFull() && OnAllResourcesFull != null)
            {
                OnAllResourcesFull(this);
            }
        }

        /// <summary>
        /// Fill ratio over all types combined, not an average of per-type ratios: capacities 10 and
        /// 30 holding 5 and 15 give 20 / 40 = 0.5. Returns 0 when total capacity is zero instead of
        /// dividing by it.
        /// </summary>
        public float GetAvailableResourceLevel()
        {
            float totalCapacity = 0;
            float totalAvailable = 0;

            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                totalCapacity += GetResourceCapacity(type);
                totalAvailable += GetAvailableResources(type);
            }

            if (totalCapacity > 0)
            {
                return totalAvailable / totalCapacity;
            }

            return 0;
        }

        public void SetAvailableResourceLevel(float in_Percentage)
        {
            // Input outside 0..1 is clamped, so 1.5 fills every type to capacity.
            in_Percentage = Mathf.Clamp01(in_Percentage);
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                float capacity = GetResourceCapacity(type);
                SetAvailableResources(type, capacity * in_Percentage);
            }
        }

        /// <summary>
        /// Negative capacities become 0, and stock above the new capacity is cut to it: 8 stored
        /// with capacity lowered to 5 leaves 5. That cut is written directly, so only
        /// OnResourceCapacityChanged is raised, not OnAvailableResourcesChanged.
        /// </summary>
        public void SetResourceCapacity(FieldResource.ResourceType in_ResourceType, float in_NewCapacity)
        {
            float capacity = Mathf.Max(0, in_NewCapacity);
            m_ResourceCapacities.SetResource(in_ResourceType, capacity);

            float available = GetAvailableResources(in_ResourceType);
            available = Mathf.Min(available, capacity);

            m_AvailableResources.SetResource(in_ResourceType, available);

            if (OnResourceCapacityChanged != null)
            {
                OnResourceCapacityChanged(this, in_ResourceType, capacity);
            }

            if (AllResourcesDepleted() && OnAllResourcesDepleted != null)
            {
                OnAllResourcesDepleted(this);
            }

            if (AllResourcesFull() && OnAllResourcesFull != null)
            {
                OnAllResourcesFull(this);
            }
        }

        /// <summary>
        /// Applies a relative change through SetResourceCapacity and returns the stored amount
        /// after any trimming; for example, capacity 10 holding 8 with a delta of -4 returns 6.
        /// </summary>
        public float ChangeResourceCapacity(FieldResource.ResourceType in_ResourceType, float in_CapacityDelta)
        {
            SetResourceCapacity(in_ResourceType, GetResourceCapacity(in_ResourceType) + in_CapacityDelta);
            return GetAvailableResources(in_ResourceType);
        }

        /// <summary>
        /// Passing float.MaxValue means the move is limited only by this container's free space and
        /// the source's stock.
        /// </summary>
        public float TransferResources(ResourceContainer in_FromResourceContainer, FieldResource.ResourceType in_ResourceType)
        {
            return TransferResources(in_FromResourceContainer, in_ResourceType, float.MaxValue);
        }

        public float TransferResources(ResourceContainer in_FromResourceContainer, FieldResource.ResourceType in_ResourceType, float in_Amount)
        {
            // Asks the source only for what fits here, so nothing is removed from it that would
            // then be discarded: free space 3 and source stock 5 removes 3. The return is
            // AddResources' result, which is this container's new total (10 in that case, with 7
            // stored before). An infinite source returns the full request without losing stock.
            float capacity = Mathf.Max(0, GetResourceCapacity(in_ResourceType) - GetAvailableResources(in_ResourceType));
            float transferredFromSource = in_FromResourceContainer.RemoveResources(in_ResourceType, Mathf.Min(in_Amount, capacity));

            return AddResources(in_ResourceType, transferredFromSource);
        }

        public bool HasAvailableResources()
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                if (HasAvailableResources(type))
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasAvailableResources(FieldResource.ResourceType in_ResourceType)
        {
            return GetAvailableResources(in_ResourceType) > 0;
        }

        /// <summary>
        /// A null price counts as unaffordable. Every type must meet its own price separately.
        /// </summary>
        public bool HasEnoughResources(ResourcePackage in_Price)
        {
            if (in_Price == null)
            {
                return false;
            }

            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                if (!HasEnoughResources(type, in_Price.GetResource(type)))
                {
                    return false;
                }
            }

            return true;
        }

        public bool HasEnoughResources(FieldResource.ResourceType in_ResourceType, float in_Amount)
        {
            return m_AvailableResources.GetResource(in_ResourceType) >= in_Amount;
        }

        public bool HasFreeResourceCapacities()
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                if (GetRemainingResourceCapacity(type) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasFreeResourceCapacities(FieldResource.ResourceType in_Type)
        {
            if (GetRemainingResourceCapacity(in_Type) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when at least one type has stock in the source and free space in this container.
        /// </summary>
        public bool IsResourceTransferPossible(ResourceContainer in_SourceResourceContainer)
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                float available = in_SourceResourceContainer.GetAvailableResources(type);
                float capacity = GetRemainingResourceCapacity(type);

                if (available > 0 && capacity > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public bool AllResourcesDepleted()
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                if (GetAvailableResources(type) > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Types with zero capacity have no free space, so they count as full; a container with no
        /// capacity at all is full.
        /// </summary>
        public bool AllResourcesFull()
        {
            foreach (FieldResource.ResourceType type in FieldResource.GetTypes())
            {
                if (GetRemainingResourceCapacity(type) > 0)
                {
                    return false;
                }
            }

            return true;
        }

        // Delegates
        public delegate void DelegateAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue);
        /// <summary>
        /// Its in_NewValue is the capacity after negatives were raised to zero.
        /// </summary>
        public delegate void DelegateResourceCapacityChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue);
        public delegate void DelegateAllResourcesDepleted(ResourceContainer in_ResourceContainer);
        public delegate void DelegateAllResourcesFull(ResourceContainer in_ResourceContainer);
    }
}
