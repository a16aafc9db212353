/*
 * Makes a resource tile spread its own tile type onto a neighbouring desert tile. The tile becomes
 * able to pollinate when its ResourceContainer reports all resources full. When the available
 * level later drops to m_ResourceLevelThreshold or below, Pollinate picks a random unblocked
 * desert neighbour, raises OnPollinationStart, waits m_ParticleSpawnDelay, plays a sound and
 * spawns an effect facing the target. After m_TileSwapDelay more seconds it replaces the target
 * with a new, empty tile of this tile's type and raises OnPollinate. Each fill to full allows at
 * most one pollination attempt.
 */
using DorneBex.Utils;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.BaF.Game
{

    [RequireComponent(typeof(ResourceContainer))]
    [RequireComponent(typeof(HexTile))]
    public class PollinateNeighbor : MonoBehaviour
    {
        /// <summary>
        /// Static events are raised for every pollinating tile; subscribers get a HexTile argument.
        /// </summary>
        public delegate void DelegatePollinate(HexTile in_Hextile);
        public static event DelegatePollinate OnPollinate;

        public delegate void DelegatePollinationStart(HexTile in_Hextile);
        public static event DelegatePollinationStart OnPollinationStart;

        /// <summary>
        /// Fraction compared against GetAvailableResourceLevel; pollination fires at or below it.
        /// </summary>
        [SerializeField]
        float m_ResourceLevelThreshold;

        [SerializeField]
        Transform m_PollinationEffectPrefab;

        /// <summary>
        /// Seconds between spawning the flight effect and swapping the target tile.
        /// </summary>
        [SerializeField]
        float m_TileSwapDelay = 1.5f;

        [SerializeField]
        float m_ParticleSpawnDelay = 2.0f;

        /// <summary>
        /// Set when the container becomes full and cleared when pollination triggers.
        /// </summary>
        bool m_CanPollinate;
        ResourceContainer m_ResourceContainer;
        /// <summary>
        /// Target chosen by Pollinate; SwapTile reads it when it runs later.
        /// </summary>
        HexTile m_PollinatedHexTile;

        HexTile m_HexTile;
        HexGrid m_HexGrid;

        void Start()
        {
            m_ResourceContainer = GetComponent<ResourceContainer>();
            m_ResourceContainer.OnAllResourcesFull += OnAllResourcesFull;
            m_ResourceContainer.OnAvailableResourcesChanged += OnAvailableResourcesChanged;
            // A tile that is already full at start can pollinate immediately.
            m_CanPollinate = m_ResourceContainer.AllResourcesFull();
            m_HexTile = GetComponent<HexTile>();
            m_HexGrid = Level.Instance().GetHexGrid();
        }

        void Pollinate()
        {
            // Cleared before the search, so the tile keeps no old target when no neighbour
            // qualifies.
            m_PollinatedHexTile = null;

            List<HexTile> candidates = new List<HexTile>();
            // Checks the six neighbour directions; a null tile is skipped.
            for(int i = 0; i < 6; i++)
            {
                HexTile hexTile = m_HexGrid.GetHexTile(AxialCoords.GetNeighborCoords(m_HexTile.coords, i));
                // Only Desert tiles that are not blocked by terrain, path, hive or facility
                // qualify.
                if(hexTile != null && hexTile.hexTileType == HexTile.TileType.Desert && 
                   m_HexGrid.IsTileBlocked(hexTile.coords, BlockFlags.BLOCKED_BY_TERRAIN | BlockFlags.BLOCKED_BY_PATH| BlockFlags.BLOCKED_BY_HIVE | BlockFlags.BLOCKED_BY_FACILITY) == false) {
                    candidates.Add(hexTile);
                }
            }
            if(candidates.Count > 0)
            {
                // Random.Range with int bounds excludes the maximum, so the index is 0 to Count-1.
                m_PollinatedHexTile = candidates[Random.Range(0, candidates.Count)];
                // The rotation points from this tile toward the target, so the effect flies toward
                // it.
                StartCoroutine(SpawnParticle(Quaternion.LookRotation(m_PollinatedHexTile.transform.position - transform.position)));
            }
        }

        IEnumerator SpawnParticle(Quaternion in_Rotation)
        {
            if(OnPollinationStart != null)
            {
                OnPollinationStart.Invoke(m_PollinatedHexTile);
            }

            // OnPollinationStart fires before this wait and receives the target tile.
            yield return new WaitForSeconds(m_ParticleSpawnDelay);

            AudioManager.PlaySound(SoundType.Game_PollinateField_Flight, transform.position, false, 1.0f);

            Transform effectInstance = Instantiate(m_PollinationEffectPrefab);
            effectInstance.position = gameObject.transform.position;
            effectInstance.rotation = in_Rotation;

            // Invoke by name, so the swap happens m_TileSwapDelay seconds after the effect spawns.
            Invoke("SwapTile", m_TileSwapDelay);
        }

        void SwapTile()
        {
            if (m_PollinatedHexTile != null)
            {
                AudioManager.PlaySound(SoundType.Game_PollinateField, m_PollinatedHexTile.transform.position, false, 1.0f);

                // The new tile copies this tile's type, and its resources are set to 0 before it
                // replaces the target.
                HexTile newHexTile = HexGridManager.Instance().CreateHexTile(m_HexTile.hexTileType);
                newHexTile.resources.SetAvailableResourceLevel(0.0f);
                m_HexGrid.ReplaceHexTile(m_PollinatedHexTile, newHexTile, false);
                if (OnPollinate != null)
                {
                    // Receives the source tile (m_HexTile), not the new one.
                    OnPollinate.Invoke(m_HexTile);
                }
            }
            
        }

        void OnAvailableResourcesChanged(ResourceContainer in_ResourceContainer, FieldResource.ResourceType in_ResourceType, float in_NewValue)
        {
            try
            {
                float levelFraction = m_ResourceContainer.GetAvailableResourceLevel();
                // Example: with threshold 0.25, a full tile harvested down to 0.2 triggers once.
                // The flag is cleared even when no neighbour qualifies, so no second attempt
                // happens until the container is full again.
                if (m_CanPollinate == true && levelFraction <= m_ResourceLevelThreshold)
                {
                    m_CanPollinate = false;
                    Pollinate();
                }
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
                m_CanPollinate = true;
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
