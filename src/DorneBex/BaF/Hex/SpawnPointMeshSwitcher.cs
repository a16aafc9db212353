/*
 * Sets up a spawn point's look for its SpawnPointType. The plain types swap the child mesh for an
 * entry of m_Meshes by index (Hill 0, HornetHive 1, BeeGate 2). The two enemy types instead create
 * an enemy building through UnitManager at the given coords and hide the spawn point's child
 * renderer. They then start ReplaceHextile, which at the end of the frame swaps the hex tile at
 * those coords for a tower or desert tile.
 */
using UnityEngine;
using System.Collections;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Hex
{
    public class SpawnPointMeshSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Mesh[] m_Meshes;

        [SerializeField]
        private Renderer m_WayRenderer;

        [SerializeField]
        private Renderer m_ZombeeGround;

        [SerializeField]
        private GameObject m_FlagRenderer;

        public void SetType(SpawnPointData.SpawnPointType in_Type, AxialCoords in_Coords)
        {
            switch(in_Type)
            {
                case (SpawnPointData.SpawnPointType.Hill):
                {
                    // m_Meshes must hold at least three meshes for these indices.
                    GetComponentInChildren<MeshFilter>().sharedMesh = m_Meshes[0];
                    break;
                }

                case (SpawnPointData.SpawnPointType.HornetHive):
                {
                    GetComponentInChildren<MeshFilter>().sharedMesh = m_Meshes[1];
                    m_FlagRenderer.SetActive(true);
                    break;
                }

                case (SpawnPointData.SpawnPointType.BeeGate):
                {
                    GetComponentInChildren<MeshFilter>().sharedMesh = m_Meshes[2];
                    // Bee gates also turn off this object's collider.
                    GetComponent<Collider>().enabled = false;
                    break;
                }

                case (SpawnPointData.SpawnPointType.ZombeeHood):
                {
                    // Spawn a Zombee Hive
                    EnemySpawner spawner = GetComponent<EnemySpawner>();
                    EnemyBuilding building = UnitManager.Instance().CreateEnemyUnit( UnitManager.UnitType.Enemy_ZombeeHood ) as EnemyBuilding;
                    building.coords = in_Coords;
                    // Removing the handler before adding it keeps the spawner's handler from being
                    // attached twice to the same building.
                    building.OnThisEnemyBuildingDestroyed -= spawner.HandleEnemyBuildingDestroyed;
                    building.OnThisEnemyBuildingDestroyed += spawner.HandleEnemyBuildingDestroyed;
                    // Parenting to the child renderer and resetting local rotation and position
                    // places the hive exactly on the spawn point's model.
                    building.transform.parent = GetComponentInChildren<Renderer>().transform;
                    building.transform.localRotation = Quaternion.identity;
                    building.transform.localPosition = Vector3.zero;

                    m_ZombeeGround.enabled = true;
                    // The ground rotation is copied before the child renderer is hidden, so both
                    // line up.
                    m_ZombeeGround.transform.rotation = GetComponentInChildren<Renderer>().transform.rotation;
                    GetComponentInChildren<Renderer>().enabled = false;

                    m_WayRenderer.enabled = true;

                    // Make sure Hextile below is a tower tile
                    StartCoroutine( ReplaceHextile(in_Coords, HexTile.TileType.Tower) );

                    break;
                }

                case (SpawnPointData.SpawnPointType.HornetHQ):
                {
                    // Spawn a Hult
                    EnemySpawner spawner = GetComponent<EnemySpawner>();
                    EnemyBuilding building = UnitManager.Instance().CreateEnemyUnit( UnitManager.UnitType.Enemy_Hornet_HQ ) as EnemyBuilding;
                    building.coords = in_Coords;
                    // Unlike the hood, the headquarters is not reparented or connected to the
                    // spawner's destroyed handler.
                    GetComponentInChildren<Renderer>().enabled = false;

                    // Make sure Hextile below is a desert tile
                    StartCoroutine( ReplaceHextile(in_Coords, HexTile.TileType.Desert) );

                    break;
                }
            }
        }

        private IEnumerator ReplaceHextile(AxialCoords in_Coords, HexTile.TileType in_Type)
        {
            yield return new WaitForEndOfFrame(); // Wait for everything before starting the screen data overwrite process

            HexTile tile = Level.Instance().GetHexGrid().GetHexTile(in_Coords);
            Level.Instance().GetHexGrid().ReplaceHexTile(tile, in_Type, false);
        }
    }
}
