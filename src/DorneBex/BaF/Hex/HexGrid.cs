/*
 * Builds and maintains a hexagonal tile grid and answers coordinate, neighbourhood and pathfinding
 * queries over it. Initialise sizes a flat tile array, measures the tile prefab, adds a box
 * collider and root objects, and creates tiles from byte data, Perlin noise or plain Desert, with
 * a padded ring of border tiles around them. It then builds tile edges and a pathfinder, and bakes
 * the meshes in play mode. ReplaceHexTile swaps tiles in the array at once but queues renderer
 * changes, which Update bakes, unbakes and despawns together in the next frame. In edit mode,
 * Awake rebuilds the array from child objects named by their array index.
 */
namespace DorneBex.BaF.Hex
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using DorneBex.Utils.ObjectPooling;
	using DorneBex.Utils.MeshBaking;
	using DorneBex.Utils.PathFinding;
	using DorneBex.Utils;

	[ExecuteInEditMode]
	public class HexGrid : MonoBehaviour, IHexGridPathFinder
	{
		#region member variables
		/// <summary>
		/// Has no initialiser, so it is 0.
		/// </summary>
		public static readonly float DEFAULT_TILE_HEIGHT;
		/// <summary>
		/// Height given to border tiles created outside the grid.
		/// </summary>
		public static readonly float NON_WALKABLE_TILE_HEIGHT = 0.2f;
		public static readonly float WATER_TILE_HEIGHT = -0.05f;

		[SerializeField] private Transform m_HexTileRoot;
		/// <summary>
		/// -1 marks a grid that was never initialised; InitialiseFromSceneData skips rebuilding
		/// while either size is -1.
		/// </summary>
		[SerializeField] private int m_HexGridWidth = -1;
		[SerializeField] private int m_HexGridHeight = -1;
		[SerializeField] private float m_HexTileWidth;
		[SerializeField] private float m_HexTileHeight;

		/// <summary>
		/// Depth, in tiles, of the border ring that CreateGrid places on every side of the grid.
		/// </summary>
		private int m_Padding = 5;
		private float m_HexRadius;
		private Vector3 m_UpperLeftTilePosition = Vector3.zero;
		/// <summary>
		/// Row stride of m_Data: grid width plus the unused slots needed to index axial coordinates
		/// directly; set by InitialiseHexTileStorage.
		/// </summary>
		private int m_ArrayRowWidth;
		/// <summary>
		/// Flat tile storage indexed by GetDataIndexFromAxialCoords; padding slots and skipped
		/// cells stay null.
		/// </summary>
		private HexTile[] m_Data;
		/// <summary>
		/// Border tiles are kept apart from m_Data, so GetHexTile and the pathfinder never see
		/// them.
		/// </summary>
		private List<HexTile> m_BorderTiles = new List<HexTile>();
		private HexGridPathFinder m_PathFinder;
		private HexTile.TileType m_BorderEdgeTileType;
		private HexTile.TileType[] m_BorderTileTypes;

		/// <summary>
		/// Filled by ReplaceHexTile in play mode and drained by Update, so several replacements in
		/// one frame share a single bake and delete pass.
		/// </summary>
		private List<HexTileReplaceData> m_HexTileReplaceQueue = new List<HexTileReplaceData>();
		private struct HexTileReplaceData
		{
			public GameObject[] newRenderers;
			public GameObject[] oldRenderers;

			public HexTile newTile;
			public HexTile oldTile;
		}
		#endregion

		#region unity callbacks
		/// <summary>
		/// ExecuteInEditMode makes this run in the editor as well; only there is the array rebuilt
		/// from saved children, while play mode relies on Initialise.
		/// </summary>
		private void Awake()
		{
			if(!Application.isPlaying)
			{
				InitialiseFromSceneData();
			}
		}

		private void Update()
		{
			//start baking process
			if(m_HexTileReplaceQueue.Count > 0)
			{
				// Bake, Delete and despawn all use this one count, so every queued entry is
				// handled once before the queue is cleared.
				int replacementCount = m_HexTileReplaceQueue.Count;
				List<GameObject> renderersToBake = new List<GameObject>();
				List<GameObject> renderersToUnbake = new List<GameObject>();

				for(int i = 0; i < replacementCount; i++)
				{
					HexTileReplaceData repData = m_HexTileReplaceQueue[i];

					if(repData.newRenderers != null && repData.newRenderers.Length > 0)
					{
						renderersToBake.AddRange(repData.newRenderers);
					}

					if(repData.oldRenderers != null && repData.oldRenderers.Length > 0)
					{
						renderersToUnbake.AddRange(repData.oldRenderers);
					}
				}

				//add replacements to baked environment
				MeshBakerManager.Instance.Bake(renderersToBake.ToArray(), LayerMask.NameToLayer("Ground"), "Environment");

				//remove old tiles from baked environment
				MeshBakerManager.Instance.Delete(renderersToUnbake.ToArray(), LayerMask.NameToLayer("Ground"), "Environment");

				//despawn old tiles
				for(int i = 0; i < replacementCount; i++)
				{
					// The old tile's renderers are removed from the baked mesh above before the
					// tile goes back to the pool.
					HexTile oldTile = m_HexTileReplaceQueue[i].oldTile;
					ObjectPool.Despawn(oldTile.gameObject);
				}

				m_HexTileReplaceQueue.Clear();
			}
		}
		#endregion

		#region instance methods
		//<summary>
		//Generates the hex grid based on the values provided. Depeding on the boolean Random,
		//a random grid will be generated
		//</summary>
		public bool Initialise(
			int in_Width,
			int in_Height,
			byte[] in_GridData,
			bool in_Random,
			HexTile.TileType[] in_BorderTileTypes = null,
			HexTile.TileType in_BorderEdgeTileType = HexTile.TileType.Forest)
		{
			// Non-positive sizes return false with no state changed; grid data must hold exactly
			// width × height bytes, one per cell.
			if(in_Width > 0 && in_Height > 0)
			{
				if(in_GridData != null)
				{
					if(in_GridData.GetLength(0) != (in_Width * in_Height))
					{
						return false;
					}
				}

				m_HexGridWidth = in_Width;
				m_HexGridHeight = in_Height;
				m_BorderTileTypes = in_BorderTileTypes;
				m_BorderEdgeTileType = in_BorderEdgeTileType;

				// Storage needs the new width and height, and tile measurements must exist before
				// the upper-left position and collider are computed.
				InitialiseHexTileStorage();

				CalculateHexTileParameters();					//calculates all relevant HexTile values
				m_UpperLeftTilePosition = GetUpperLeftTilePosition();

				BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
				// Rows run toward -z and are 0.75 tile heights apart. With width 10, tile width 2,
				// height 8 and tile height 2, the size is 20 × 12 and the centre is (10, 0.25,
				// -6).
				boxCollider.center = new Vector3(
					m_HexGridWidth * m_HexTileWidth * 0.5f,
					0.25f,
					-((float)m_HexGridHeight) * (m_HexTileHeight * 0.75f) * 0.5f);

				boxCollider.size = new Vector3(
					m_HexGridWidth * m_HexTileWidth,
					0.1f,
					m_HexGridHeight * (m_HexTileHeight * 0.75f));

				// Seeds from whole seconds since startup, which drives the Perlin offset and the
				// border type picks.
				UnityEngine.Random.seed = (int)Time.realtimeSinceStartup;
				m_HexTileRoot = (new GameObject()).transform;
				m_HexTileRoot.gameObject.name = "HexTileRoot";
				m_HexTileRoot.parent = transform;
				m_HexTileRoot.localPosition = Vector3.zero;

				GameObject borderRootGO = new GameObject();
				borderRootGO.name = "BorderRoot";
				borderRootGO.transform.parent = transform;
				borderRootGO.transform.localPosition = Vector3.zero;

				CreateGrid(in_GridData, borderRootGO.transform, in_Random);
				GenerateAllHexTileEdges();

				InitialisePathFinder();

				if(Application.isPlaying)
				{
					BakeEnvironment();
				}

				return true;
			}

			return false;
		}
		#endregion
		#region convenience methods
		/// <summary>
		/// Walks the grid plus m_Padding cells on every side: cells inside the grid become stored
		/// tiles, and cells outside become border tiles.
		/// </summary>
		private void CreateGrid(byte[] in_GridData, Transform in_BorderRoot, bool in_Random)
		{
			m_BorderTiles.Clear();

			float perlinOffset = UnityEngine.Random.value * 100;

			for(int y = -m_Padding; y < m_HexGridHeight + m_Padding; y++)
			{
				for(int x = -m_Padding; x < m_HexGridWidth + m_Padding; x++)
				{

					if(x >= 0 && x < m_HexGridWidth && y >= 0 && y < m_HexGridHeight)
					{
						//create actual as well as proxy tiles

						//get hex tile type left in grid array via flattening 2d index
						HexTile.TileType tileType = HexTile.TileType.Desert;
						if(in_GridData != null)
						{
							// Grid data is row-major, one byte per cell: y * width + x.
							tileType = (HexTile.TileType)in_GridData[(y * m_HexGridWidth) + x];
						}
						else if(in_Random == true)
						{
							tileType = GetRandomHexTileType(x, y, m_HexGridWidth, m_HexGridHeight, perlinOffset);
						}

						// Proxy cells are not created here; a proxy is inserted when its owning
						// large tile places proxies on its surrounding ring.
						if(tileType == HexTile.TileType.Proxy)
						{
							continue;
						}

						HexTile createdHexTile = InsertNewHexTile(AxialCoords.FromOffsetCoords(new OffsetCoords(x, y)), tileType, in_GridData);

						// A tile with size > 0 covers the coordinate ring of that radius, and each
						// cell of the ring gets a proxy that points back to it.
						if(createdHexTile.size > 0)
						{
							List<AxialCoords> surroundingAxCoords = HexGridUtils.GetCoordRing(createdHexTile.coords, createdHexTile.size);

							for(int i = 0; i < surroundingAxCoords.Count; i++)
							{
								HexTile proxyTile = InsertNewHexTile(surroundingAxCoords[i], HexTile.TileType.Proxy, in_GridData, createdHexTile);
							}
						}
					}
					else
					{
						//create tiles that aren't on the grid (borders)
						HexTile.TileType borderTileType = (m_BorderTileTypes == null) ? HexTile.TileType.Forest : m_BorderTileTypes[UnityEngine.Random.Range(0, m_BorderTileTypes.Length)];
						// Random.Range with int bounds excludes the upper bound, so any entry of
						// m_BorderTileTypes can be picked; with no list every border tile is
						// Forest.
						HexTile hexTile = HexGridManager.Instance().CreateHexTile(borderTileType);

						hexTile.enabled = false;	//disable border tiles so they don't behave as hextiles
						hexTile.transform.parent = in_BorderRoot;

						var offsetCoords = new OffsetCoords(x, y);
						Vector3 position = ConvertOffsetCoordsToWorldCoords(offsetCoords);
						position.y = NON_WALKABLE_TILE_HEIGHT;
						hexTile.transform.position = position;
						m_BorderTiles.Add(hexTile);
					}
				}
			}
		}

		/// <summary>
		/// Names the tile and sets its sibling index to its array index; InitialiseFromSceneData
		/// later relies on both to rebuild m_Data.
		/// </summary>
		private HexTile InsertNewHexTile(AxialCoords in_Coords, HexTile.TileType in_TileType, byte[] in_GridData, HexTile in_ProxyTarget = null)
		{
			int index = GetDataIndexFromAxialCoords(in_Coords);
			HexTile hexTile = HexGridManager.Instance().CreateHexTile(in_TileType);
			hexTile.gameObject.name = index.ToString();
			hexTile.hexGrid = this;
			hexTile.coords = in_Coords;
			hexTile.transform.parent = m_HexTileRoot;
			hexTile.transform.SetSiblingIndex(index);
			Vector3 position = ConvertAxialCoordsToWorldCoords(in_Coords);
			position.y = HexTile.GetHeightOffset(in_TileType);

			switch(in_TileType)
			{
				case HexTile.TileType.Proxy:
				{
					if(in_ProxyTarget != null)
					{
						// A proxy copies its target's height instead of the offset for the Proxy
						// type, so it sits level with the tile it stands for.
						position.y = in_ProxyTarget.transform.position.y;
						hexTile.GetComponent<HexTileProxy>().target = in_ProxyTarget;
					}
				}
				break;
			}
			hexTile.transform.position = position;
			m_Data[index] = hexTile;

			return hexTile;
		}

		/// <summary>
		/// Only on-grid cells get edges; border tiles are left without them.
		/// </summary>
		private void GenerateAllHexTileEdges()
		{
			for(int r = 0; r < m_HexGridHeight; ++r)
			{
				for(int q = 0; q < m_HexGridWidth; ++q)
				{
					AxialCoords axial = AxialCoords.FromOffsetCoords(new OffsetCoords(q, r));
					GenerateHexTileEdges(GetHexTile(axial));
				}
			}
		}

		/// <summary>
		/// For each of the six directions a neighbour type is found and passed to CreateEdge.
		/// Off-grid neighbours use m_BorderEdgeTileType, and proxies use their target's type, so
		/// edges against a large tile match that tile.
		/// </summary>
		private void GenerateHexTileEdges(HexTile in_HexTile, byte[] in_GridData = null)
		{
			OffsetCoords neighbor = new OffsetCoords();

			if(m_Data != null && in_HexTile != null)
			{
				for(int i = 0; i < 6; ++i)
				{
					if(OffsetCoords.GetNeighborCoords(OffsetCoords.FromAxialCoords(in_HexTile.coords), ref neighbor, i) == true)
					{
						HexTile.TileType tileType = HexTile.TileType.None;
						HexTile neighborTile = null;

						//check if we are off the grid
						if(neighbor.q >= 0 && neighbor.q < m_HexGridWidth && neighbor.r >= 0 && neighbor.r < m_HexGridHeight)
						{
							neighborTile = GetHexTile(AxialCoords.FromOffsetCoords(neighbor));

							if(in_GridData != null)
							{
								// When grid data is given, the neighbour type comes from the bytes
								// rather than the stored tile.
								tileType = (HexTile.TileType)in_GridData[(neighbor.r * m_HexGridWidth) + neighbor.q];
							}
							else
							{
								tileType = neighborTile.hexTileType;
							}
						}
						else
						{
							tileType = m_BorderEdgeTileType;
						}

						if(tileType == HexTile.TileType.Proxy)
						{
							HexTileProxy proxy = neighborTile.GetComponent<HexTileProxy>();

							if(proxy == null)	//debug code: should never be hit!
							{
								Debug.LogError("HexGrid.GenerateHexEdges: found proxy tile without HexTileProxy component at " + neighbor + "!");
							}
							else
							{
								tileType = proxy.target.hexTileType;
							}
						}

						in_HexTile.CreateEdge(tileType, i);
					}
				}
			}
		}

		/// <summary>
		/// Writes a wind gradient into the red channel of every vertex colour and keeps the other
		/// channels. Distance from the fixed origin is divided by 60 and clamped: at distance 30
		/// the value is 0.5 × 256 = 128, and at 60 or more 256 is capped to 255. A mesh with no
		/// colours is left unchanged.
		/// </summary>
		private void ApplyWindVertexColors(GameObject in_MeshRenderer)
		{
			MeshFilter meshFilter = in_MeshRenderer.GetComponent<MeshFilter>();

			Color[] colors = new Color[meshFilter.mesh.colors.Length];
			Vector3 windOrigin = new Vector3(-20f, 0f, -20f);
			float gradientDistance = 60f;

			float distance = Vector3.Distance(windOrigin, in_MeshRenderer.transform.position);
			distance /= gradientDistance;
			distance = Mathf.Clamp01(distance);

			byte random = (byte)UnityEngine.Random.Range(0, 256);
			random = (byte)Mathf.Min(distance * 256f, 255f);

			for(int colorIdx = 0; colorIdx < colors.Length; ++colorIdx)
			{
				Color32 color = meshFilter.mesh.colors[colorIdx];
				color.r = random;

				colors[colorIdx] = color;
			}

			meshFilter.mesh.colors = colors;
		}

		/// <summary>
		/// Gathers the mesh renderers of every stored tile and border tile, forest types first
		/// getting wind colours, and bakes them in one call onto the Ground layer under
		/// Environment.
		/// </summary>
		private void BakeEnvironment()
		{
			List<GameObject> renderers = new List<GameObject>();

			//bake tiles
			foreach(HexTile hexTile in m_Data)
			{
				// m_Data holds null slots for padding and skipped cells.
				if(hexTile != null)
				{
					GameObject[] rendererGOs = hexTile.GetComponent<BakedObject>().GetRenderers<MeshRenderer>();

					for(int i = 0; i < rendererGOs.Length; i++)
					{
						if(hexTile.hexTileType == HexTile.TileType.Forest || hexTile.hexTileType == HexTile.TileType.PollutedForest)
						{
							ApplyWindVertexColors(rendererGOs[i]);
						}

						renderers.Add(rendererGOs[i]);
					}
				}
			}

			//bake border tiles
			foreach(HexTile hexTile in m_BorderTiles)
			{
				if(hexTile != null)
				{
					GameObject[] rendererGOs = hexTile.GetComponent<BakedObject>().GetRenderers<MeshRenderer>();

					for(int i = 0; i < rendererGOs.Length; i++)
					{
						if(hexTile.hexTileType == HexTile.TileType.Forest || hexTile.hexTileType == HexTile.TileType.PollutedForest)
						{
							ApplyWindVertexColors(rendererGOs[i]);
						}

						renderers.Add(rendererGOs[i]);
					}
				}
			}

			MeshBakerManager.Instance.Bake(renderers.ToArray(), LayerMask.NameToLayer("Ground"), "Environment");
		}

		//<summary>Returns a hex tile with the given axial coordinates</summary>
		public HexTile GetHexTile(AxialCoords in_AxialCoords)
		{
			if(m_Data != null)
			{
				int index = GetDataIndexFromAxialCoords(in_AxialCoords);

				// The index range check alone is not enough, because padding slots and off-grid
				// coordinates can map to valid indices; AreCoordsOnGrid rejects them.
				if(index >= 0 && index < m_Data.Length && AreCoordsOnGrid(in_AxialCoords))
				{
					return m_Data[index];
				}
			}

			return null;
		}
		#endregion
		/// <summary>
		/// Centre of tile (0,0), half a tile right and down from the grid origin, so the grid's
		/// top-left corner sits at the origin.
		/// </summary>
		private Vector3 GetUpperLeftTilePosition()
		{
			return new Vector3(m_HexTileWidth * 0.5f, 0f, -m_HexTileHeight * 0.5f);
		}

		/// <summary>
		/// Inverse of GetDataIndexFromAxialCoords. With row width 15 and 5 unused slots, index 52
		/// gives r = 3 and q = 52 - 45 - 5 = 2. Out-of-range indices return AxialCoords.zero.
		/// </summary>
		private AxialCoords GetAxialCoordsFromDataIndex(int in_DataIndex)
		{
			if(m_Data != null && in_DataIndex >= 0 && in_DataIndex < m_Data.Length)
			{
				int unusedSlots = m_ArrayRowWidth - m_HexGridWidth;

				AxialCoords coords = new AxialCoords();
				coords.r = in_DataIndex / m_ArrayRowWidth;
				coords.q = in_DataIndex - (coords.r * m_ArrayRowWidth) - unusedSlots;

				return coords;
			}

			return AxialCoords.zero;
		}

		/// <summary>
		/// Adding the unused slots offsets axial q so each row's cells land at indices of zero or
		/// more. With row width 15 and 5 unused slots, (q=2, r=3) maps to 45 + 2 + 5 = 52. No
		/// bounds check is done.
		/// </summary>
		private int GetDataIndexFromAxialCoords(AxialCoords in_AxialCoords)
		{
			int unusedSlots = (m_ArrayRowWidth - m_HexGridWidth);

			return (in_AxialCoords.r * m_ArrayRowWidth) + in_AxialCoords.q + unusedSlots;
		}

		#region pathFinding
		//<summary>
		//Calculates HexGrid internal pathFinder for fast pathFinding over the grid data.
		//</summary>
		private void InitialisePathFinder()
		{
			m_PathFinder = new HexGridPathFinder(m_HexGridWidth, m_HexGridHeight, this);
		}

		#endregion

		private void InitialiseHexTileStorage()
		{
			//calculate grid array
			var lastRow = AxialCoords.FromOffsetCoords(new OffsetCoords(0, m_HexGridHeight));
			// lastRow.q is the axial column of offset (0, height). When it is negative, each row
			// grows by its magnitude, so the smallest axial q in any row still maps to an index of
			// zero or more.
			m_ArrayRowWidth = m_HexGridWidth - lastRow.q;
			m_Data = new HexTile[m_ArrayRowWidth * m_HexGridHeight];	//slightly larger data array due to some empty slots to save some conversional overhead
		}

		private void InitialiseFromSceneData()
		{
			// Needs serialized sizes and a root; the tile width and height are the serialized
			// values, not remeasured from the prefab.
			if(m_HexGridWidth != -1 && m_HexGridHeight != -1 && m_HexTileRoot != null)
			{
				m_UpperLeftTilePosition = GetUpperLeftTilePosition();
				InitialiseHexTileStorage();

				int hexTileMax = m_HexTileRoot.childCount;
				for(int i = 0; i < hexTileMax; ++i)
				{
					// Child i is taken as offset cell (i mod width, i / width), matching the
					// sibling order InsertNewHexTile sets.
					int r = i / m_HexGridWidth;
					int q = i - (r * m_HexGridWidth);

					AxialCoords axialCoords = AxialCoords.FromOffsetCoords(new OffsetCoords(q, r));
					int index = GetDataIndexFromAxialCoords(axialCoords);

					HexTile t = m_HexTileRoot.GetChild(i).GetComponent<HexTile>();

					if(t != null)
					{
						if(t.name == index.ToString())
						{
							m_Data[index] = t;
							t.coords = axialCoords;
						}
						else
						{
							// A child at the wrong sibling position is found by its index name
							// instead; if no child has that name, the rebuild stops there and
							// later cells stay null.
							Transform tile = m_HexTileRoot.Find(index.ToString());
							if(tile != null)
							{
								tile.GetComponent<HexTile>().coords = axialCoords;
								Debug.LogWarning("Tile not found at correct sibling index. Finding tile by name.");
								m_Data[index] = tile.GetComponent<HexTile>();
							}
							else
							{
								Debug.LogError("Tile not found at index " + index);
								break;
							}
						}
					}
				}

				InitialisePathFinder();
			}
		}

		//<summary>Adds a hextile at specified coordinates (used for editor)</summary>
		public void AddTileToData(HexTile in_Tile)
		{
			int index = GetDataIndexFromAxialCoords(in_Tile.coords);
			m_Data[index] = in_Tile;

			in_Tile.hexGrid = this;
			in_Tile.gameObject.transform.parent = m_HexTileRoot;
		}

		//<summary>Returns a pseudorandom value from the perlin noise between x and y</summary>
		private HexTile.TileType GetRandomHexTileType(float in_CurrentX, float in_CurrentY, float in_Width, float in_Height, float in_PerlinOffset)
		{
			float perlinValue = (Mathf.PerlinNoise((in_CurrentX / in_Width) * 10.0f + in_PerlinOffset, (in_CurrentY / in_Height) * 10.0f) +
					Mathf.PerlinNoise((in_CurrentY / in_Height) * 10.0f + in_PerlinOffset, (in_CurrentX / in_Width) * 10.0f)) * 0.5f;

			if(perlinValue >= 0.0f && perlinValue <= 0.3f)
			{
				return HexTile.TileType.Water;
			}
			else if(perlinValue > 0.3f && perlinValue <= 0.45f)
			{
				return HexTile.TileType.Desert;
			}
			else if(perlinValue > 0.45f && perlinValue <= 0.47f)
			{
				return HexTile.TileType.Field;
			}
			else if(perlinValue > 0.47f && perlinValue <= 0.50f)
			{
				return HexTile.TileType.Meadow;
			}
			else if(perlinValue > 0.5f && perlinValue <= 0.65f)
			{
				return HexTile.TileType.Forest;
			}
			else if(perlinValue > 0.65f && perlinValue <= 1.0f)
			{
				return HexTile.TileType.Mountain;
			}

			return HexTile.TileType.Desert;
		}

		/// <summary>
		/// Measures the Meadow prefab's renderer bounds; radius = width / √3 holds for pointy-top
		/// hexes, whose width is √3 times the radius.
		/// </summary>
		private void CalculateHexTileParameters()
		{
			HexTile prefab = HexGridManager.Instance().GetHexTilePrefab(HexTile.TileType.Meadow);

			m_HexTileWidth = prefab.tileRenderer.bounds.size.x;
			m_HexTileHeight = prefab.tileRenderer.bounds.size.z;
			m_HexRadius = m_HexTileWidth / Mathf.Sqrt(3f);
		}

		/// <summary>
		/// Odd rows shift half a tile right, and Abs makes negative padding rows such as -1 count
		/// as odd. With tile size 2 × 2, offset (3,1) gives x = 1 + 1 + 6 = 8 and z = -1 - 1.5 =
		/// -2.5. The grid transform's position is not added.
		/// </summary>
		public Vector3 ConvertOffsetCoordsToWorldCoords(OffsetCoords in_OffsetCoords)
		{
			float offset = (Mathf.Abs(in_OffsetCoords.r) % 2 == 0) ? 0f : (m_HexTileWidth * 0.5f);
			float x = m_UpperLeftTilePosition.x + offset + (in_OffsetCoords.q * m_HexTileWidth);
			float z = m_UpperLeftTilePosition.z - (in_OffsetCoords.r * m_HexTileHeight * 0.75f);
			float y = 0f;

			return new Vector3(x, y, z);
		}

		public Vector3 ConvertAxialCoordsToWorldCoords(AxialCoords in_AxialCoords)
		{
			return ConvertOffsetCoordsToWorldCoords(OffsetCoords.FromAxialCoords(in_AxialCoords));
		}

		public AxialCoords ConvertRelativeCoordsToAxialCoords(float x, float z)
		{
			AxialCoords axialCoords = new AxialCoords();
			ConvertRelativeCoordsToAxialCoords(x, z, ref axialCoords);
			return axialCoords;
		}

		/// <summary>
		/// Measurements are computed on demand if missing. x becomes tile widths from the first
		/// column centre and t1 is -z in radii; the floors then pick the hex cell. With width 2
		/// (radius ≈ 1.155), the point x=1, z=-1.155 gives x=0, t1=1, t2=1, r=floor(2/3)=0 and
		/// q=floor(2/3)-0=0.
		/// </summary>
		public void ConvertRelativeCoordsToAxialCoords(float x, float z, ref AxialCoords out_Coords)
		{
			if(m_HexTileWidth == 0 || m_HexTileHeight == 0 || m_HexRadius == 0)
			{
				CalculateHexTileParameters();
			}

			x = (x - m_HexTileWidth * 0.5f) / m_HexTileWidth;
			float t1 = -z / m_HexRadius;
			float t2 = Mathf.Floor(x + t1);
			out_Coords.r = (int)Mathf.Floor((Mathf.Floor(t1 - x) + t2) / 3f);
			out_Coords.q = (int)(Mathf.Floor((Mathf.Floor(2 * x + 1) + t2) / 3f) - out_Coords.r);
		}

		public AxialCoords ConvertWorldCoordsToAxialCoords(Vector3 in_WorldPosition)
		{
			// Subtracts the grid's position so the point is relative to the grid origin.
			return ConvertRelativeCoordsToAxialCoords(in_WorldPosition.x - transform.position.x, in_WorldPosition.z - transform.position.z);
		}

		public void ConvertWorldCoordsToAxialCoords(Vector3 in_WorldPosition, ref AxialCoords out_Coords)
		{
			ConvertRelativeCoordsToAxialCoords(in_WorldPosition.x - transform.position.x, in_WorldPosition.z - transform.position.z, ref out_Coords);
		}

		//<summary>
		//Returns all hexTiles in a range around given coordinates. Be careful with
		//selecting the range since this could be extremely slow for bigger values
		//</summary>
		public List<HexTile> GetHexTilesInRange(AxialCoords in_AxialCoords, int in_Range)
		{
			// Coordinates outside the grid give null from GetHexTile and are left out, so fewer
			// tiles than coordinates can come back.
			List<AxialCoords> coords = HexGridUtils.GetCoordRange(in_AxialCoords, in_Range);
			List<HexTile> hexTiles = new List<HexTile>();

			for(int i = 0; i < coords.Count; i++)
			{
				AxialCoords current = coords[i];
				HexTile hexTile = GetHexTile(current);

				if(hexTile != null)
				{
					hexTiles.Add(hexTile);
				}
			}

			return hexTiles;
		}

		//<summary>Calculates a ring around the given axial coordinates and returns all hex tiles within the ring</summary>
		public List<HexTile> GetHexTileRing(AxialCoords in_CenterCoords, int in_Radius)
		{
			List<HexTile> hexTiles = new List<HexTile>();
			List<AxialCoords> coords = HexGridUtils.GetCoordRing(in_CenterCoords, in_Radius);

			for(int i = 0; i < coords.Count; i++)
			{
				HexTile hexTile = GetHexTile(coords[i]);

				if(hexTile != null)
				{
					hexTiles.Add(hexTile);
				}
			}

			return hexTiles;
		}

		public HexTile FindFreeHexTile(AxialCoords in_CenterCoords, bool in_IncludeDesiredCoords, int in_MaxSearchRadius = 10)
		{
			// Including the desired cell starts the search at radius 0, otherwise at the first
			// ring.
			return FindFreeHexTile(in_CenterCoords, in_IncludeDesiredCoords ? 0 : 1, in_MaxSearchRadius);
		}

		/// <summary>
		/// Searches ring by ring outward and returns the first free tile; Shuffle reorders each
		/// ring beforehand. Returns null once in_MaxSearchRadius rings hold none; recursion depth
		/// grows with the radius.
		/// </summary>
		private HexTile FindFreeHexTile(AxialCoords in_CenterCoords, int in_CurrentSearchRadius, int in_MaxSearchRadius)
		{
			if(in_CurrentSearchRadius == 0)
			{
				HexTile tile = GetHexTile(in_CenterCoords);

				if(IsHexTileFree(tile) == true)
				{
					return tile;
				}
				else
				{
					return FindFreeHexTile(in_CenterCoords, 1, in_MaxSearchRadius);
				}
			}
			else
			{
				List<HexTile> ring = GetHexTileRing(in_CenterCoords, in_CurrentSearchRadius);
				ring.Shuffle();

				for(int i = 0; i < ring.Count; i++)
				{
					if(IsHexTileFree(ring[i]) == true)
					{
						return ring[i];
					}
				}

				int nextRadius = (in_CurrentSearchRadius + 1);
				return (nextRadius <= in_MaxSearchRadius) ? FindFreeHexTile(in_CenterCoords, (nextRadius), in_MaxSearchRadius) : null;
			}
		}

		/// <summary>
		/// Null, Forest and Mountain count as occupied; every other type, Water and Proxy included,
		/// counts as free.
		/// </summary>
		public bool IsHexTileFree(HexTile in_HexTile)
		{
			if(in_HexTile == null)
			{
				return false;
			}

			return in_HexTile.hexTileType != HexTile.TileType.Forest && in_HexTile.hexTileType != HexTile.TileType.Mountain;
		}

		public void ReplaceHexTile(HexTile in_OldTile, HexTile.TileType in_TileType, bool in_RecursiveCall = false)
		{
			ReplaceHexTile(in_OldTile, HexGridManager.Instance().CreateHexTile(in_TileType), in_RecursiveCall);
		}

		/// <summary>
		/// The new tile takes the old tile's parent, position (y included), sibling index, name and
		/// coords. Replacing a proxy without in_RecursiveCall replaces its large target with
		/// Desert. Replacing a large tile turns its own proxies into Desert with in_RecursiveCall
		/// set, which stops those calls from reaching back to the target.
		/// </summary>
		public void ReplaceHexTile(HexTile in_OldTile, HexTile in_NewTile, bool in_RecursiveCall = false)
		{
			int index = GetDataIndexFromAxialCoords(in_OldTile.coords);

			if(index >= 0 && index < m_Data.Length)
			{
				in_NewTile.transform.parent = m_HexTileRoot;
				in_NewTile.hexGrid = this;
				in_NewTile.transform.position = in_OldTile.transform.position;
				in_NewTile.transform.SetSiblingIndex(in_OldTile.transform.GetSiblingIndex());
				in_NewTile.name = index.ToString();
				in_NewTile.coords = in_OldTile.coords;
				m_Data[index] = in_NewTile;

				if(in_OldTile.hexTileType == HexTile.TileType.Proxy && in_RecursiveCall == false)
				{
					ReplaceHexTile(in_OldTile.GetComponent<HexTileProxy>().target, HexTile.TileType.Desert);
				}

				if(in_OldTile.size > 0 && in_RecursiveCall == false)
				{
					//clean up proxy tiles of old tile target
					List<HexTile> hexTiles = GetHexTileRing(in_OldTile.coords, in_OldTile.size);

					for(int i = 0; i < hexTiles.Count; i++)
					{
						if(hexTiles[i].hexTileType == HexTile.TileType.Proxy && hexTiles[i].GetComponent<HexTileProxy>().target == in_OldTile)
						{
							ReplaceHexTile(hexTiles[i], HexTile.TileType.Desert, true);
						}
					}
				}

				//handle proxy tiles for big tiles
				if(in_NewTile.size > 0)
				{
					// Each ring cell is replaced by a new proxy through a non-recursive call, so a
					// cell that was another large tile's proxy also turns that tile into Desert.
					List<HexTile> hexTiles = GetHexTileRing(in_NewTile.coords, in_NewTile.size);

					for(int i = 0; i < hexTiles.Count; i++)
					{
						HexTile proxy = HexGridManager.Instance().CreateHexTile(HexTile.TileType.Proxy);
						proxy.GetComponent<HexTileProxy>().target = in_NewTile;
						ReplaceHexTile(hexTiles[i], proxy);
					}
				}
				else
				{
					//clean up neighboring hextiles and make them render edges again if newtile isn't a big hextile
					List<HexTile> hexTiles = GetHexTileRing(in_NewTile.coords, 1);

					for(int i = 0; i < hexTiles.Count; i++)
					{
						GenerateHexTileEdges(hexTiles[i]);
					}
				}

				// Detaching the old tile keeps it out of the root's children. Only in play mode is
				// it queued for Update to unbake and despawn; otherwise this method leaves it in
				// the scene.
				in_OldTile.transform.parent = null;

				if(Application.isPlaying)
				{
					HexTileReplaceData repData = new HexTileReplaceData();
					repData.newRenderers = in_NewTile.GetComponent<BakedObject>().GetAllRenderers();
					repData.oldRenderers = in_OldTile.GetComponent<BakedObject>().GetAllRenderers();
					repData.newTile = in_NewTile;
					repData.oldTile = in_OldTile;
					m_HexTileReplaceQueue.Add(repData);
				}

				// Runs after the neighbours are updated, so the new tile's edges see the final
				// neighbour types.
				GenerateHexTileEdges(in_NewTile);
			}
		}

		#region properties
		public bool AreCoordsOnGrid(AxialCoords in_Coords)
		{
			return AreCoordsOnGrid(OffsetCoords.FromAxialCoords(in_Coords));
		}

		public bool AreCoordsOnGrid(OffsetCoords in_Coords)
		{
			return (in_Coords.q >= 0 && in_Coords.q < m_HexGridWidth && in_Coords.r >= 0 && in_Coords.r < m_HexGridHeight);
		}

		/// <summary>
		/// Inverse of the Initialise data layout: row-major bytes of each tile type. Cells with no
		/// stored tile stay 0, and a grid still at -1 sizes returns null.
		/// </summary>
		public byte[] GetGridData()
		{
			if(m_HexGridWidth > 0 && m_HexGridHeight > 0)
			{
				byte[] gridData = new byte[m_HexGridWidth * m_HexGridHeight];

				for(int r = 0; r < m_HexGridHeight; r++)
				{
					for(int q = 0; q < m_HexGridWidth; q++)
					{
						HexTile tile = GetHexTile(AxialCoords.FromOffsetCoords(new OffsetCoords(q, r)));

						if(tile != null)
						{
							byte type = (byte)tile.hexTileType;
							gridData[(r * m_HexGridWidth) + q] = type;
						}
					}
				}

				return gridData;
			}

			return null;
		}

		public int GetGridWidth()
		{
			return m_HexGridWidth;
		}

		public int GetGridHeight()
		{
			return m_HexGridHeight;
		}

		public Vector3 GetSize()
		{
			// Returns the size of the first BoxCollider on the object, which Initialise adds.
			return GetComponent<BoxCollider>().size;
		}

		public float GetHexTileWidth()
		{
			return m_HexTileWidth;
		}

		public float GetHexTileHeight()
		{
			return m_HexTileHeight;
		}

		public HexGridPathFinder GetPathFinder()
		{
			return m_PathFinder;
		}

		public void AddBlockFlags(AxialCoords in_Coords, int in_BlockFlags)
		{
			// The pathfinder exists only after Initialise or the edit-mode rebuild, so these
			// forwarding calls throw before either has run.
			m_PathFinder.AddBlockFlags(in_Coords, in_BlockFlags);
		}

		public void AddBlockFlags(OffsetCoords in_Coords, int in_BlockFlags)
		{
			m_PathFinder.AddBlockFlags(in_Coords, in_BlockFlags);
		}

		public Tile GetNode(AxialCoords in_AxialCoords)
		{
			return m_PathFinder.GetNode(in_AxialCoords);
		}

		public Tile[,] GetNodeGraph()
		{
			return m_PathFinder.GetNodeGraph();
		}

		public List<Tile> GetPath(AxialCoords in_FromCoords, AxialCoords in_ToCoords, int in_BlockFlags)
		{
			return m_PathFinder.GetPath(in_FromCoords, in_ToCoords, in_BlockFlags);
		}

		public bool IsTileBlocked(AxialCoords in_Coords, int in_BlockFlags)
		{
			return m_PathFinder.IsTileBlocked(in_Coords, in_BlockFlags);
		}

		public bool IsTileBlocked(OffsetCoords in_Coords, int in_BlockFlags)
		{
			return m_PathFinder.IsTileBlocked(in_Coords, in_BlockFlags);
		}

		public void RemoveBlockFlags(AxialCoords in_Coords, int in_BlockFlags)
		{
			m_PathFinder.RemoveBlockFlags(in_Coords, in_BlockFlags);
		}

		public void RemoveBlockFlags(OffsetCoords in_Coords, int in_BlockFlags)
		{
			m_PathFinder.RemoveBlockFlags(in_Coords, in_BlockFlags);
		}
		#endregion
	}
}
