/*
 * Swaps a tile's mesh to show how full its ResourceContainer is. On each available-resources
 * change, UpdateMesh sums available amount and capacity over all resource types. It maps the ratio
 * to one of four meshes: index 0 for empty, and 1 to 3 by thirds. A mesh is assigned only when its
 * name differs from the current one, and the baked ground meshes are then refreshed. GetMesh
 * raises the static OnResourceEmpty with the tile's resource type when the index moves from
 * non-zero to 0.
 */
using UnityEngine;
using DorneBex.Utils;
using DorneBex.Utils.MeshBaking;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Game
{
    [RequireComponent(typeof(ResourceContainer))]
    public class ResourceLevelVisualization : MonoBehaviour
    {
        public delegate void DelegateResourceEmpty(FieldResource.ResourceType in_Type);
        /// <summary>
        /// Static event; the argument is the tile's resource type, or None if there is no HexTile.
        /// </summary>
        public static event DelegateResourceEmpty OnResourceEmpty;

        [SerializeField]
        Mesh[] m_ResourceLevelMeshes;

        [SerializeField]
        MeshFilter m_MeshFilter;

        ResourceContainer m_ResourceContainer;
        /// <summary>
        /// Last band chosen; it starts at 0, so a tile that is empty from the start never raises
        /// OnResourceEmpty.
        /// </summary>
        int m_MeshIndex;

        private FieldResource.ResourceType m_ResourceType = FieldResource.ResourceType.None;

        void Start()
        {
            HexTile hexTile = GetComponent<HexTile>();
            if(hexTile != null)
            {
                m_ResourceType = hexTile.resourceType;
            }
            if (m_ResourceContainer == null)
            {
                m_ResourceContainer = GetComponent<ResourceContainer>();
            }
            m_ResourceContainer.OnAvailableResourcesChanged += OnAvailableResourcesChanged;
            // Before the level is initialised, the mesh is first set on the next resource change.
            if(Level.Instance().IsInitialised() == true)
            {
                UpdateMesh(true);
            }
            
        }

        Mesh GetMesh(float in_ResourceLevel)
        {
            // Records whether the previous band was already empty, before the index is
            // overwritten.
            bool changed = (m_MeshIndex == 0);
            m_MeshIndex = 0;
            // Bands are upper-inclusive. Example: 0.333 gives 1, 0.5 gives 2, 1.0 gives 3, and 0.0
            // or anything above 1.0 gives 0.
            if (in_ResourceLevel > 0.0f && in_ResourceLevel <= 0.333f)
            {
                m_MeshIndex = 1;
            }
            else if (in_ResourceLevel > 0.333f && in_ResourceLevel <= 0.666f)
            {
                m_MeshIndex = 2;
            }
            else if (in_ResourceLevel > 0.666f && in_ResourceLevel <= 1.0f)
            {
                m_MeshIndex = 3;
            }
            // Raised only on the transition into the empty band, not on every update while empty.
            if (!changed && m_MeshIndex == 0)
            {
                if (OnResourceEmpty != null)
                {
                    OnResourceEmpty.Invoke(m_ResourceType);
                }

            }
            return m_ResourceLevelMeshes[m_MeshIndex];
        }

        float GetResourceLevel()
        {
            if (m_ResourceContainer == null)
            {
                m_ResourceContainer = GetComponent<ResourceContainer>();
            }
            float capacity = 0.0f;
            float available = 0.0f;

            // The ratio pools all resource types, so one full type among several empty ones reads
            // as partly full.
            foreach (var itemType in FieldResource.GetTypes())
            {
                capacity += m_ResourceContainer.GetResourceCapacity(itemType);
                available += m_ResourceContainer.GetAvailableResources(itemType);
            }

            // Zero total capacity counts as empty and selects mesh 0.
            if (capacity > 0.0f)
            {
                return available / capacity;
            }

            return 0.0f;
        }

        public void UpdateMesh(bool in_Bake)
        {
            if (m_MeshFilter == null)
            {
                m_MeshFilter = GetComponentInChildren<MeshFilter>();
            }

            if (m_ResourceContainer == null)
            {
                m_ResourceContainer = GetComponent<ResourceContainer>();
            }

            // An empty mesh array turns the component into a no-op.
            if (m_ResourceLevelMeshes.Length > 0)
            {
                float resourceLevel = GetResourceLevel();
                Mesh newMesh = GetMesh(resourceLevel);
                // A containment test on the name tolerates a suffix on the assigned mesh's name
                // and avoids reassigning the same mesh.
                if (m_MeshFilter.mesh.name.Contains(newMesh.name) == false)
                {
                    m_MeshFilter.mesh = newMesh;
                    if (in_Bake == true)
                    {
                        // Requires a BakedObject on this object, and runs only when the mesh
                        // actually changed and baking was requested.
                        MeshBakerManager.Instance.UpdateMeshBaker(GetComponent<BakedObject>().GetAllRenderers(), LayerMask.NameToLayer("Ground"), "Environment");
                    }
                }
            }
        }

        void OnAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue)
        {
            try
            {
                UpdateMesh(true);
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
