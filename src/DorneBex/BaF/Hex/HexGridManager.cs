/*
 * Creates hex grids and the tile and edge objects they are made of, and gives callers one shared
 * manager through a static instance. Random, empty and data-loaded grids all follow the same
 * steps. A new object gets a HexGrid component, which is initialised with the size, optional data,
 * random flag and border settings. The object is then placed at the origin on the Ground layer
 * with the HexGrid tag. Edges come from an object pool, while each tile is instantiated from the
 * prefab whose tile type matches the request.
 */
using UnityEngine;
using DorneBex.Utils.ObjectPooling;

namespace DorneBex.BaF.Hex
{
	[ExecuteInEditMode]
	public class HexGridManager : MonoBehaviour
	{
		/// <summary>
		/// GetHexTilePrefab searches these in order and returns the first prefab of a given type,
		/// so later prefabs with the same type are never used.
		/// </summary>
		[SerializeField]
		private HexTile[] 			m_HexTilePrefabs;
		[SerializeField]
		private HexEdge				m_HexEdgePrefab;
		
		/// <summary>
		/// Instance, Awake and Update all read and write this, and every caller reaches the manager
		/// stored here.
		/// </summary>
		private static HexGridManager		g_Instance = null;
		
		public static HexGridManager Instance()
		{
			// When no manager has registered yet, for example before any Awake has run, this falls
			// back to a scene search. It returns null if the scene has no manager.
			if (g_Instance == null)
			{
				g_Instance = FindObjectOfType<HexGridManager>();
			}
		
			return g_Instance;
		}
		
		void Awake()
		{	
			if (g_Instance == null || g_Instance == this)
			{
				g_Instance = this;
			}
			else
			{
				// Any manager that does not claim the slot disables itself, so only the registered
				// one keeps receiving Update.
				enabled = false;
			}
		}
		
		void Update() 
		{ 
			// Because of ExecuteInEditMode this also runs in the editor, so an enabled manager
			// refills the slot whenever it is empty.
			if (g_Instance == null) 
			{ 
				g_Instance = this;
			}
		}

        public HexGrid CreateRandomHexGrid(int in_Width, int in_Height, HexTile.TileType[] in_BorderTileType = null, HexTile.TileType in_BorderEdgeTileType = HexTile.TileType.Forest)
		{
            return CreateHexGrid(in_Width, in_Height, true, in_BorderTileType, in_BorderEdgeTileType);
		}

        public HexGrid CreateEmptyHexGrid(int in_Width, int in_Height, HexTile.TileType[] in_BorderTileType = null, HexTile.TileType in_BorderEdgeTileType = HexTile.TileType.Forest)
        {          
            return CreateHexGrid(in_Width, in_Height, false, in_BorderTileType, in_BorderEdgeTileType);
        }
		
		/// <summary>
		/// The random and empty variants share this method. Passing null grid data leaves the
		/// grid's content to in_Random. The public byte[] overload below repeats the same setup
		/// with loaded data and the random flag off.
		/// </summary>
		private HexGrid CreateHexGrid(int in_Width, int in_Height, bool in_Random, HexTile.TileType[] in_BorderTileType = null, HexTile.TileType in_BorderEdgeTileType = HexTile.TileType.Forest)
		{
			GameObject hexGridObject = new GameObject("HexGrid");
			HexGrid hexGrid = hexGridObject.AddComponent<HexGrid>();
			hexGrid.Initialise(in_Width, in_Height, null, in_Random, in_BorderTileType, in_BorderEdgeTileType);
			
			hexGridObject.transform.position = Vector3.zero;
			// The Ground layer and the HexGrid tag must be defined in the project settings,
			// because Unity rejects a tag that is not defined.
			hexGridObject.layer = LayerMask.NameToLayer("Ground");
			hexGridObject.tag = "HexGrid";
			
			return hexGrid;
		}
		
		public HexGrid CreateHexGrid(int in_Width, int in_Height, byte[] in_GridData, HexTile.TileType[] in_BorderTileType = null, HexTile.TileType in_BorderEdgeTileType = HexTile.TileType.Forest)
		{
			GameObject hexGridObject = new GameObject("HexGrid");
			HexGrid hexGrid = hexGridObject.AddComponent<HexGrid>();
			hexGrid.Initialise(in_Width, in_Height, in_GridData, false, in_BorderTileType, in_BorderEdgeTileType);		
						
			hexGridObject.transform.position = Vector3.zero;
			hexGridObject.layer = LayerMask.NameToLayer("Ground");
			hexGridObject.tag = "HexGrid";
			
			return hexGrid;
		}
		
		public HexEdge CreateHexEdge()
		{
            // Edges are taken from the shared pool instead of being instantiated. Each one is
            // spawned unparented at the origin with no rotation.
            GameObject hexEdgeObject = ObjectPool.Spawn (m_HexEdgePrefab.gameObject, null, Vector3.zero, Quaternion.identity);

            return hexEdgeObject.GetComponent<HexEdge> ();
		}
        
		public HexTile CreateHexTile(HexTile.TileType in_FieldType)
		{
			HexTile hexTilePrefab = GetHexTilePrefab(in_FieldType);
			// Tiles are instantiated, not pooled. This line needs a prefab for in_FieldType to
			// exist, because GetHexTilePrefab returns null when none matches.
			GameObject hexTileObj = Instantiate(hexTilePrefab.gameObject);

			return hexTileObj.GetComponent<HexTile>();
		}
		
		public HexTile GetHexTilePrefab(HexTile.TileType in_FieldType)
		{
			// Linear search over the serialized prefabs, returning null when no prefab has the
			// requested type.
			for (int i=0; i < m_HexTilePrefabs.Length; i++)
			{
				HexTile hexTile = m_HexTilePrefabs[i];
				
				if (hexTile.hexTileType == in_FieldType)
				{
					return hexTile;
				}
			}
			
			return null;
		}
	}
}
