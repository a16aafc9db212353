/*
 * Places and sizes one side mesh around a hex tile. It picks a mesh set from the parent and
 * neighbouring tile types and a variant from the side index, then raises the mesh by the given
 * offset and turns it to face that side.
 */
using UnityEngine;

namespace DorneBex.BaF.Hex
{
public class HexEdge : MonoBehaviour 
{
	[SerializeField] Transform m_RendererRoot;
	[SerializeField] Transform m_AOTransform;
	[SerializeField] MeshFilter m_MeshFilter;

	[SerializeField] EdgeMeshConfig m_DefaultMeshes;
	[SerializeField] EdgeMeshConfig m_DesertMeshes;
	[SerializeField] EdgeMeshConfig m_WaterMeshes;
	[SerializeField] EdgeMeshConfig m_PollutedDefaultMeshes;
	[SerializeField] EdgeMeshConfig m_PollutedWaterMeshes;
	
	float m_EdgeLength;

	public void Initialise(HexGrid in_HexGrid, HexTile in_ParentHexTile, int in_Side, float in_Offset, HexTile.TileType in_NeighboringTileType)
	{
		transform.parent = in_ParentHexTile.transform;
		transform.position = in_ParentHexTile.transform.position;

		// For a hex whose width is measured between flat sides, the side length is width times tan
		// 30°. A width of 1 gives about 0.577.
		m_EdgeLength = Mathf.Tan(Mathf.Deg2Rad * 30f) * in_HexGrid.GetHexTileWidth();
		m_RendererRoot.localScale = Vector3.one * m_EdgeLength;
		// Half the tile width along local z puts the mesh on the tile's boundary before the side
		// rotation is applied.
		m_RendererRoot.localPosition = new Vector3(0, 0, in_HexGrid.GetHexTileWidth() * 0.5f);
		// The shadow quad sits just below and slightly outward, pulled inward by the offset in
		// renderer-scale units.
		m_AOTransform.localPosition = new Vector3(0, -0.001f, 0.501f - Mathf.Abs(in_Offset) / m_RendererRoot.localScale.y);
		
		m_MeshFilter.transform.rotation = Quaternion.Euler(new Vector3(-90f, 180f, 0));

		// Water meshes are only used when the offset equals the magnitude of the water tile
		// height.
		if((in_ParentHexTile.hexTileType == HexTile.TileType.Water || 
			in_ParentHexTile.hexTileType == HexTile.TileType.PollutedWater) && 
			in_Offset == Mathf.Abs(HexGrid.WATER_TILE_HEIGHT))
		{
			if(HexTile.IsPollutedTileType(in_NeighboringTileType))
			{
				m_MeshFilter.mesh = GetMesh(in_Side, m_PollutedWaterMeshes);
			}
			else
			{
				m_MeshFilter.mesh = GetMesh(in_Side, m_WaterMeshes);
			}
		}
		else
		{
			if(HexTile.IsPollutedTileType(in_NeighboringTileType))
			{
				m_MeshFilter.mesh = GetMesh(in_Side, m_PollutedDefaultMeshes);
			}
			else
			{
				switch (in_NeighboringTileType)
				{
					case HexTile.TileType.Dune:
						m_MeshFilter.mesh = GetMesh(in_Side, m_DesertMeshes);
						break;

					case HexTile.TileType.PollutedForest:
					case HexTile.TileType.PollutedMountain:
					case HexTile.TileType.PollutedMountainBig:
						m_MeshFilter.mesh = GetMesh(in_Side, m_PollutedDefaultMeshes);
						break;

					default:
						m_MeshFilter.mesh = GetMesh(in_Side, m_DefaultMeshes);
						break;
				}	
			}
		}

		// The vertical offset is added in world space after the local placement above.
		m_RendererRoot.position = m_RendererRoot.position + Vector3.up * in_Offset;
		
		// Each side is 60° from the last, starting at 90°: side 0 gives 90°, side 1 gives 30° and
		// side 3 gives -90°.
		float angle = 90 - (in_Side * 60);
		transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
	}

	Mesh GetMesh(int in_Side, EdgeMeshConfig in_MeshConfig)
	{
		Mesh mesh = in_MeshConfig.defaultMesh;
		// Sides 0 and 5 use the highlight mesh and sides 2 and 3 the shadow mesh. Sides 1 and 4,
		// and any other value, keep the default mesh.
		switch(in_Side)
		{
			case 0: 
			case 5:
				mesh = in_MeshConfig.highlightMesh;
				break;

			case 2:
			case 3:
				mesh = in_MeshConfig.shadowMesh;
				break;
		}

		return mesh;
	}
}

[System.Serializable]
public class EdgeMeshConfig
{
	public Mesh defaultMesh;
	public Mesh shadowMesh;
	public Mesh highlightMesh;
}
}
