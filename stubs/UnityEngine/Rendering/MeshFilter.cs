// Stand-in for UnityEngine.MeshFilter (Unity can't run here): holds the mesh a renderer would draw; `mesh` copies the shared mesh on first read like Unity.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        // The mesh this filter copied for itself through `mesh`.
        private Mesh m_OwnMesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        // The first read copies the shared mesh as "<name> Instance" (or makes an empty one when there is none).
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_OwnMesh = m_Mesh;
                }
                else if (!ReferenceEquals(m_Mesh, m_OwnMesh))
                {
                    Mesh copy = new Mesh(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    m_OwnMesh = copy;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
