/*
 * Builds two rectangular rings of cloud meshes around the level's hex grid. One ring uses the
 * cloud material; the other is shifted by m_ShadowOffset, placed at m_ShadowHeight and uses the
 * shadow material under its own root. Building happens once, either from Level.OnLevelLoaded
 * (subscribed in Awake) or from Update once the Level instance reports it is initialised. Each
 * ring has four straight edges of repeated, stretched m_CloudPrefab copies, plus four
 * m_CornerPrefab pieces at the corners.
 */
using DorneBex.BaF.Hex;
using UnityEngine;

namespace DorneBex.BaF.Game
{
	public class CloudControllerLegacy : MonoBehaviour
	{
		[SerializeField]
		private Transform m_CloudRoot;
		[SerializeField]
		private Transform m_CloudShadowRoot;
		[SerializeField]
		private MeshRenderer m_CloudPrefab;
		[SerializeField]
		private MeshRenderer m_CornerPrefab;
		[SerializeField]
		private Material m_CloudMaterial;
		[SerializeField]
		private Material m_ShadowMaterial;
		[SerializeField]
		private float m_CloudHeight;
		[SerializeField]
		private float m_ShadowHeight;
		[SerializeField]
		private Vector3 m_CloudOffset;
		[SerializeField]
		private Vector3 m_ShadowOffset;
		[SerializeField]
		private float m_PaddingTileCount;
		
		private bool m_Initialised;
		
		private void Awake()
		{
			// Removing the handler before adding it keeps it from being registered twice.
			Level.OnLevelLoaded -= OnLevelLoaded;
			Level.OnLevelLoaded += OnLevelLoaded;
		}
		
		private void Update()
		{
			// Whichever runs first, this check or the load event, builds the clouds. The other
			// path then finds either m_Initialised set or the handler already removed.
			if (!m_Initialised && Level.Instance() != null && Level.Instance().IsInitialised())
			{
				Level.OnLevelLoaded -= OnLevelLoaded;
				CreateClouds();				
			}
		}
		
		private void CreateClouds()
		{
			// The flag is set first, so Update stops polling even if the building below throws.
			m_Initialised = true;
			
			InstatiateCloudRing(m_CloudOffset, m_CloudHeight, m_CloudRoot, m_CloudMaterial);
			InstatiateCloudRing(m_CloudOffset + m_ShadowOffset, m_ShadowHeight, m_CloudShadowRoot, m_ShadowMaterial);
		}
		
		private void InstatiateCloudRing(Vector3 in_Offset, float in_Height, Transform in_Root, Material in_Material)
		{
			HexGrid grid = Level.Instance().GetHexGrid();
			Vector3 gridSize = grid.GetSize();
			// Padding extends the ring m_PaddingTileCount tiles past each side, using tile width
			// along x and tile height along z.
			float horizontalPadding = grid.GetHexTileWidth () * m_PaddingTileCount;
			float verticalPadding = grid.GetHexTileHeight () * m_PaddingTileCount;
			
			float paddedHorizontalLength = gridSize.x + 2 * horizontalPadding;
			float paddedVerticalLength = gridSize.z + 2 * verticalPadding;
			// Each edge gets as many whole prefab lengths (bounds size z) as fit. For example, a
			// padded length of 23 with a prefab length of 5 gives 4 segments. If not even one
			// fits, the count is 0 and that edge gets no segments.
			int numberOfHorizontalInstances = (int)(paddedHorizontalLength / m_CloudPrefab.bounds.size.z) ;
			int numberOfVerticalInstances = (int)(paddedVerticalLength / m_CloudPrefab.bounds.size.z) ;
			// Segments are then stretched to fill the padded length exactly: 23 / 4 = 5.75 per
			// segment, which gives a z scale of 5.75 / 5 = 1.15.
			float cloudScaleAdaptedHorizontalLength = paddedHorizontalLength / numberOfHorizontalInstances;
			float cloudScaleAdaptedVerticalLength = paddedVerticalLength / numberOfVerticalInstances;
			
			Vector3 scaleVectorHorizontal = new Vector3(1, 1, cloudScaleAdaptedHorizontalLength / m_CloudPrefab.bounds.size.z);
			Vector3 scaleVectorVertical = new Vector3(1, 1, cloudScaleAdaptedVerticalLength / m_CloudPrefab.bounds.size.z);
			
			// Relative to its transform, the grid spans x from 0 to gridSize.x and z from 0 down
			// to -gridSize.z. This first edge runs along +x at z = verticalPadding.
			Vector3 instantiatePosition = grid.transform.position + new Vector3(-horizontalPadding, 0, verticalPadding);
			for (int i = 0; i < numberOfHorizontalInstances; i++)
			{
				Transform tempTransform = Transform.Instantiate(m_CloudPrefab.transform);
				tempTransform.GetComponent<Renderer>().material = in_Material;
				// Because localScale is set after parenting, it is relative to in_Root's scale.
				tempTransform.parent = in_Root;
				tempTransform.rotation = Quaternion.AngleAxis(-90, Vector3.up);
				tempTransform.localScale = scaleVectorHorizontal;
				tempTransform.position = instantiatePosition + in_Offset + new Vector3(i * cloudScaleAdaptedHorizontalLength, in_Height, 0);
			}
			
			// The opposite edge lies at z = -gridSize.z - verticalPadding, rotated 90, and starts
			// one segment further along x than the top edge.
			instantiatePosition = grid.transform.position + new Vector3(-horizontalPadding + cloudScaleAdaptedHorizontalLength , 0, -gridSize.z - verticalPadding);
			for (int i = 0; i < numberOfHorizontalInstances; i++)
			{
				Transform tempTransform = Transform.Instantiate(m_CloudPrefab.transform);
				tempTransform.GetComponent<Renderer>().material = in_Material;
				tempTransform.parent = in_Root;
				tempTransform.rotation = Quaternion.AngleAxis(90, Vector3.up);
				tempTransform.localScale = scaleVectorHorizontal;
				tempTransform.position = instantiatePosition + in_Offset + new Vector3(i * cloudScaleAdaptedHorizontalLength, in_Height, 0);
			}
			
			// The left edge lies at x = -horizontalPadding, rotated 180, and starts one segment
			// below verticalPadding, stepping toward -z.
			instantiatePosition = grid.transform.position + new Vector3(-horizontalPadding, 0, verticalPadding - cloudScaleAdaptedVerticalLength);
			for (int i = 0; i < numberOfVerticalInstances; i++)
			{
				Transform tempTransform = Transform.Instantiate(m_CloudPrefab.transform);
				tempTransform.GetComponent<Renderer>().material = in_Material;
				tempTransform.parent = in_Root;
				tempTransform.rotation = Quaternion.AngleAxis(180, Vector3.up);
				tempTransform.localScale = scaleVectorVertical;
				tempTransform.position = instantiatePosition + in_Offset + new Vector3(0, in_Height, -i * cloudScaleAdaptedVerticalLength);
			}
			
			// The right edge keeps the prefab's own rotation and starts at z = verticalPadding.
			instantiatePosition = grid.transform.position + new Vector3(gridSize.x + horizontalPadding, 0, verticalPadding);
			for (int i = 0; i < numberOfVerticalInstances; i++)
			{
				Transform tempTransform = Transform.Instantiate(m_CloudPrefab.transform);
				tempTransform.GetComponent<Renderer>().material = in_Material;
				tempTransform.parent = in_Root;
				tempTransform.localScale = scaleVectorVertical;
				tempTransform.position = instantiatePosition + in_Offset + new Vector3(0, in_Height, -i * cloudScaleAdaptedVerticalLength);
			}
			
			
			// Corner Meshes
			Transform cornerTransform = Transform.Instantiate(m_CornerPrefab.transform);
			// Corners sit at the four padded corners. The one at (gridSize.x + horizontalPadding,
			// verticalPadding) keeps the prefab's rotation; the others are turned -90, 90 and 180.
			cornerTransform.parent = in_Root;
			cornerTransform.GetComponent<Renderer>().material = in_Material;
			cornerTransform.position = grid.transform.position + in_Offset + new Vector3(-horizontalPadding, in_Height, verticalPadding);
			cornerTransform.rotation = Quaternion.AngleAxis(-90, Vector3.up);
			
			cornerTransform = Transform.Instantiate(m_CornerPrefab.transform);
			cornerTransform.parent = in_Root;
			cornerTransform.GetComponent<Renderer>().material = in_Material;
			cornerTransform.position = grid.transform.position + in_Offset + new Vector3(gridSize.x + horizontalPadding, in_Height ,verticalPadding);
			cornerTransform = Transform.Instantiate(m_CornerPrefab.transform);
			cornerTransform.parent = in_Root;
			cornerTransform.GetComponent<Renderer>().material = in_Material;
			cornerTransform.position = grid.transform.position + in_Offset + new Vector3(gridSize.x + horizontalPadding, in_Height, -gridSize.z - verticalPadding);
			cornerTransform.rotation = Quaternion.AngleAxis(90, Vector3.up);
			
			cornerTransform = Transform.Instantiate(m_CornerPrefab.transform);
			cornerTransform.parent = in_Root;
			cornerTransform.GetComponent<Renderer>().material = in_Material;
			cornerTransform.position = grid.transform.position + in_Offset + new Vector3(-horizontalPadding, in_Height, -gridSize.z - verticalPadding);
			cornerTransform.rotation = Quaternion.AngleAxis(180, Vector3.up);
		}
		
		private void OnLevelLoaded()
		{
			try
			{
				Level.OnLevelLoaded -= OnLevelLoaded;
				CreateClouds();
			}
			catch (System.Exception ex)
			{
				Utils.ExceptionHandler.HandleException(ex);
			}
		}
	}
}
