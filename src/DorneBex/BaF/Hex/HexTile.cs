/*
 * Unity component for one hex cell of the level grid: it holds the cell's terrain type, axial
 * coordinates, size and resource container, and builds edge pieces toward neighbouring cells. Two
 * static tables drive the edges: one says which neighbour types get an edge for a given owner
 * type, and the other gives each type's resting height, whose difference is handed to the edge. On
 * Awake the tile finds the grid through the Level singleton, derives its coordinates from its
 * world position and, in play mode, fills its resource container from the global harvest
 * parameters. Two selection properties spawn or remove a child selection effect, one for play mode
 * and one for the editor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DorneBex.Utils.ObjectPooling;
using DorneBex.BaF.Game;
using DorneBex.BaF.Config;
using DorneBex.BaF.SFX;

namespace DorneBex.BaF.Hex
{
	/// <summary>
	/// Awake also runs in the editor because of this attribute, which is why the resource seeding
	/// below checks Application.isPlaying.
	/// </summary>
	[ ExecuteInEditMode ]
    public class HexTile : MonoBehaviour
    {
        public delegate void DelegateTileActionCanceled( HexTile in_Tile );
        /// <summary>
        /// Every handler is dropped whenever selected is set to false, so subscribers have to
        /// re-subscribe after each new selection.
        /// </summary>
        public event DelegateTileActionCanceled OnTileActionCanceled;

        /// <summary>
        /// Unity stores serialized enum fields by their numeric value, so renumbering these members
        /// would change the type of tiles already saved in scenes or prefabs.
        /// </summary>
        public enum TileType
		{
			None		= -1,
			Meadow		= 0,
			Mountain	= 1,
			Desert		= 2,
			PollutedDesert = 3,
			Water		= 4,
			Forest		= 5,
			Field		= 6,
			Tower		= 7,
			HoneyDewForest = 8,
			MountainBig = 9,
			Proxy		= 10,
			Bushes		= 11,
			SpawnPoint	= 12,
			PollutedForest = 20,
			PollutedWater = 30,
			PollutedMountain = 40,
			PollutedMountainBig = 50,
			Dune = 60
		}

		/// <summary>
		/// Keys are the type of the tile that owns the edge; values are the neighbour types that
		/// get one. Types that are not keys, such as Forest, Mountain, Dune, Bushes or Proxy, never
		/// build edges, and Water and PollutedWater never edge toward each other.
		/// </summary>
		private static Dictionary< TileType, List< TileType > > g_EdgeConfig = new Dictionary< TileType, List< TileType > > ()
		{
			{ TileType.Desert, new List<TileType> { TileType.Dune, TileType.Bushes, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain, TileType.MountainBig, TileType.PollutedMountainBig }
			},
			{ TileType.Field, new List<TileType> { TileType.Dune, TileType.Bushes, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain, TileType.MountainBig, TileType.PollutedMountainBig }
			},
			{ TileType.Meadow, new List<TileType> { TileType.Dune, TileType.Bushes, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain, TileType.MountainBig, TileType.PollutedMountainBig }
			},
			{ TileType.HoneyDewForest, new List<TileType> { TileType.Dune, TileType.Bushes, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain, TileType.MountainBig, TileType.PollutedMountainBig }
			},
			{ TileType.Tower, new List<TileType> { TileType.Dune, TileType.Bushes, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain, TileType.MountainBig, TileType.PollutedMountainBig }
			},
			{ TileType.SpawnPoint, new List<TileType> { TileType.Dune, TileType.Bushes, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain, TileType.MountainBig, TileType.PollutedMountainBig }
			},
			{ TileType.PollutedDesert, new List<TileType> { TileType.Dune, TileType.Bushes, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain, TileType.MountainBig, TileType.PollutedMountainBig }
			},
			{ TileType.Water, new List<TileType> { TileType.Dune, TileType.Desert, TileType.PollutedDesert, TileType.Field, TileType.Meadow, TileType.HoneyDewForest, TileType.Bushes, TileType.MountainBig, TileType.PollutedMountainBig, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain }
			},
			{ TileType.PollutedWater, new List<TileType> { TileType.Dune, TileType.Desert, TileType.PollutedDesert, TileType.Field, TileType.Meadow, TileType.HoneyDewForest, TileType.Bushes, TileType.MountainBig, TileType.PollutedMountainBig, TileType.Forest, TileType.PollutedForest, TileType.Mountain, TileType.PollutedMountain }
			}
		};

		/// <summary>
		/// CreateEdge indexes this table directly, so every type used as a key or value in
		/// g_EdgeConfig must be present here or edge creation throws KeyNotFoundException.
		/// </summary>
		private static Dictionary< TileType, float > g_HeightOffsets = new Dictionary< TileType, float >()
		{
			{ TileType.Dune, HexGrid.NON_WALKABLE_TILE_HEIGHT },
			{ TileType.Forest, HexGrid.NON_WALKABLE_TILE_HEIGHT },
			{ TileType.Mountain, HexGrid.NON_WALKABLE_TILE_HEIGHT },
			{ TileType.MountainBig, HexGrid.NON_WALKABLE_TILE_HEIGHT },
			{ TileType.Bushes, HexGrid.NON_WALKABLE_TILE_HEIGHT },
			{ TileType.Desert, HexGrid.DEFAULT_TILE_HEIGHT },
			{ TileType.Field, HexGrid.DEFAULT_TILE_HEIGHT },
			{ TileType.Meadow, HexGrid.DEFAULT_TILE_HEIGHT },
			{ TileType.HoneyDewForest, HexGrid.DEFAULT_TILE_HEIGHT },
			{ TileType.Tower, HexGrid.DEFAULT_TILE_HEIGHT },
			{ TileType.SpawnPoint, HexGrid.DEFAULT_TILE_HEIGHT },
			{ TileType.Water, HexGrid.WATER_TILE_HEIGHT },
			{ TileType.PollutedWater, HexGrid.WATER_TILE_HEIGHT },
			{ TileType.PollutedDesert, HexGrid.DEFAULT_TILE_HEIGHT },
			{ TileType.PollutedForest, HexGrid.NON_WALKABLE_TILE_HEIGHT },
			{ TileType.PollutedMountain, HexGrid.NON_WALKABLE_TILE_HEIGHT },
			{ TileType.PollutedMountainBig, HexGrid.NON_WALKABLE_TILE_HEIGHT }
		};

		private static HashSet< TileType > g_PollutedTileTypes = new HashSet<TileType>()
		{
			TileType.PollutedDesert,
			TileType.PollutedForest,
			TileType.PollutedMountain,
			TileType.PollutedMountainBig,
			TileType.PollutedWater
		};

		[ SerializeField ] private TileType m_TileType	= TileType.Meadow;
		[ SerializeField ] private FieldResource.ResourceType m_ResourceType = FieldResource.ResourceType.None;
		[ SerializeField ] private MeshRenderer		m_Renderer;
		[ SerializeField ] private Transform		m_SelectionEffectPrefab;
		/// <summary>
		/// Snapshot of the tile type taken in Awake.
		/// </summary>
		private TileType							m_PreviousTileType;

        private HexGrid								m_HexGrid;
		/// <summary>
		/// Serialized, but overwritten in Awake whenever a grid is found, so the tile's world
		/// position wins over the stored value.
		/// </summary>
		[ SerializeField ] private AxialCoords		m_Coords;
		[ SerializeField ] private int				m_Size = 1;
		private ResourceContainer					m_ResourceContainer;

		private bool								m_IsSelected;
		private Transform							m_SelectionEffectInstance;

		/// <summary>
		/// One slot per hex side, 0 to 5, pre-filled with null so CreateEdge can read any valid
		/// side without a key check; any other side number throws.
		/// </summary>
		private Dictionary< int , HexEdge >			m_Edges = new Dictionary< int, HexEdge >() { { 0, null }, { 1, null }, { 2, null }, { 3, null }, { 4, null }, { 5, null } };


		public TileType hexTileType
		{
			get{ return m_TileType; }
			set{ m_TileType = value; }
		}

		public AxialCoords coords
		{
			get{ return m_Coords; }
			set{ m_Coords = value; }
		}

		public MeshRenderer tileRenderer
		{
			get{ return m_Renderer; }
		}


		public ResourceContainer resources
		{
			get{ return m_ResourceContainer; }
		}
			
        void Awake()
        {
			m_PreviousTileType = m_TileType;
			m_ResourceContainer = GetComponent< ResourceContainer >();

			if (Level.Instance() != null)
            {
				// With no Level instance, m_HexGrid stays null until something assigns it through
				// the hexGrid property.
				m_HexGrid = Level.Instance().GetHexGrid();
			}

            if (m_HexGrid != null)
            {
                m_Coords = m_HexGrid.ConvertWorldCoordsToAxialCoords( transform.position );
			}

            // HoneyDew tiles and tiles without a resource type are skipped, and nothing is seeded
            // in edit mode.
            if (Application.isPlaying &&
                m_ResourceType != FieldResource.ResourceType.None &&
                GameParams.globalParameters != null &&
                m_ResourceType != FieldResource.ResourceType.HoneyDew)
            {
				HarvestParameters harvestParams = GameParams.globalParameters.GetHarvestParameters( m_ResourceType );
				if (harvestParams != null)
                {
					// Only a single resource type is available
					this.m_ResourceContainer.SetResourceCapacity( m_ResourceType, harvestParams.initialResourceAmount );
					// Capacity and available amount get the same initial value, so every seeded
					// tile starts full.
					this.m_ResourceContainer.SetAvailableResources( m_ResourceType, harvestParams.initialResourceAmount );
				}

				// The visualization is refreshed even when no harvest parameters were found and
				// the container was left unseeded.
				ResourceLevelVisualization viz = GetComponent<ResourceLevelVisualization>();
				if ( viz != null )
				{
					viz.UpdateMesh( false );
				}
			}
		}

		/// <summary>
		/// A Proxy tile answers with its target's type, resolved only one step. For example, a
		/// Meadow tile with a Forest neighbour returns true, while a Forest tile returns false
		/// because Forest is not a key.
		/// </summary>
		public bool HasEdge( TileType in_NeighboringTileType )
		{
			TileType tileType = ( m_TileType == TileType.Proxy ) ? GetComponent< HexTileProxy >().target.hexTileType : m_TileType;

			if ( g_EdgeConfig.ContainsKey( tileType ) )
            {
				return g_EdgeConfig[ tileType ].Contains( in_NeighboringTileType );
			}

			return false;
		}

		/// <summary>
		/// Does nothing when HasEdge is false. Otherwise any edge already on that side goes back to
		/// the object pool first, so a side holds at most one edge.
		/// </summary>
		public void CreateEdge( TileType in_NeighboringTileType, int in_Side )
		{
			if ( HasEdge( in_NeighboringTileType ) )
            {
				TileType tileType = ( m_TileType == TileType.Proxy ) ? GetComponent< HexTileProxy >().target.hexTileType : m_TileType;

                if ( m_Edges[ in_Side ] != null )
                {
                    ObjectPool.Despawn( m_Edges[ in_Side ].gameObject );
                }

				HexEdge edge = HexGridManager.Instance().CreateHexEdge();
				float baseHeightOffset = g_HeightOffsets[ tileType ];
				float targetHeightOffset = g_HeightOffsets[ in_NeighboringTileType ];
				// The height argument is neighbour minus owner. For a Meadow next to a Mountain it
				// is NON_WALKABLE_TILE_HEIGHT minus DEFAULT_TILE_HEIGHT, and for Water next to
				// Meadow it is DEFAULT_TILE_HEIGHT minus WATER_TILE_HEIGHT.
				edge.Initialise( m_HexGrid, this, in_Side, targetHeightOffset - baseHeightOffset, in_NeighboringTileType );

				m_Edges[ in_Side ] = edge;
			}
		}

		/// <summary>
		/// Moves each resource type from this tile into the target container. Nothing happens when
		/// the tile has no ResourceContainer component.
		/// </summary>
		public void HarvestResources( ResourceContainer in_TargetResourceContainer )
        {
            if ( m_ResourceContainer != null )
            {
                FieldResource.ResourceType[] resourceTypes = FieldResource.GetTypes();

                for ( int i = 0; i < resourceTypes.Length; ++i )
                {
                    in_TargetResourceContainer.TransferResources( m_ResourceContainer, resourceTypes[ i ] );
                }

                // The sound plays after the transfer loop whether or not anything was actually
                // moved.
                HexTileResourceSFX hexTileResourceSFX = GetComponent< HexTileResourceSFX >();

                if (hexTileResourceSFX != null )
                {
                    GetComponent< HexTileResourceSFX >().HexTileSFXPlay();
                }
            }
        }

        public FieldResource.ResourceType resourceType
        {
            get{ return m_ResourceType; }
        }

		public static bool IsPollutedTileType( TileType in_TileType )
		{
		   return g_PollutedTileTypes.Contains( in_TileType );
		}

		/// <summary>
		/// Unlike CreateEdge, this lookup tolerates types missing from the table, such as None or
		/// Proxy, by returning 0.
		/// </summary>
		public static float GetHeightOffset( TileType in_TileType )
		{
			if ( g_HeightOffsets.ContainsKey( in_TileType ) )
			{
				return g_HeightOffsets[ in_TileType ];
			}

			return 0f;
		}

		public HexGrid hexGrid
		{
			get{ return m_HexGrid; }
			set{ m_HexGrid = value; }
		}

        /// <summary>
        /// Setting true while already selected destroys the old effect and spawns a fresh one, so
        /// effects never stack.
        /// </summary>
        public bool selected
        {
            get{ return m_IsSelected; }
            set{
				m_IsSelected = value;
				if ( m_IsSelected )
                {
                    // Add selection effect
                    if ( m_SelectionEffectInstance != null )
                    {
                        Destroy( m_SelectionEffectInstance.gameObject );
                    }

                    m_SelectionEffectInstance = Instantiate( m_SelectionEffectPrefab );
                    m_SelectionEffectInstance.parent = transform;
                    m_SelectionEffectInstance.localPosition = Vector3.zero;
                }
                else
                {
					// Deselection wipes every subscriber of OnTileActionCanceled before removing
					// the effect, even if the tile was not selected before.
					OnTileActionCanceled = null;

                    if ( m_SelectionEffectInstance != null )
                    {
                        Destroy( m_SelectionEffectInstance.gameObject );
                    }
                }
          }
        }

		/// <summary>
		/// Write-only editor counterpart of selected. It uses DestroyImmediate because Unity's
		/// deferred Destroy cannot be used in edit mode. It neither changes m_IsSelected nor clears
		/// the cancel event.
		/// </summary>
		public bool editorSelected
		{
			set{
                if ( value )
                {
                    // Add selection effect
                    if ( m_SelectionEffectInstance != null )
                    {
                        DestroyImmediate( m_SelectionEffectInstance.gameObject );
                    }

                    m_SelectionEffectInstance = Instantiate( m_SelectionEffectPrefab );
                    m_SelectionEffectInstance.parent = transform;
                    m_SelectionEffectInstance.localPosition = Vector3.zero;
                }
                else if ( m_SelectionEffectInstance != null )
                {
                    DestroyImmediate( m_SelectionEffectInstance.gameObject );
                }
			}
		}

		/// <summary>
		/// Read-only at runtime; the value comes from the serialized m_Size, default 1.
		/// </summary>
		public int size
		{
			get{ return m_Size; }
		}
    }
}
