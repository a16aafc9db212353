using DorneBex.Utils;
using UnityEngine;


namespace DorneBex.BaF.Game
{
    [ExecuteInEditMode]
    public class TileRendererVariation : MonoBehaviour
    { 
        [SerializeField]
        private Mesh[] m_Meshes; //These Meshes are the mesh-variations. Can be used to make a plain look more interesting
        [SerializeField]
        MeshFilter m_MeshFilter;

        void Awake()
        {
            UpdateMesh();
        }

        private void UpdateMesh()
        {
            if (m_Meshes.Length > 0)
            {
                int index = Random.Range(0, m_Meshes.Length);
                Mesh newMesh = m_Meshes[index];
                if (newMesh != null)
                {
                    m_MeshFilter.mesh = newMesh;
                }
            }
        }
    }
}
