// Stand-in for UnityEngine.Mesh (Unity can't run here): a named mesh keeping the vertex colours and bind poses set on it; a placeholder has none.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [SerializeField] private Color[] m_Colors = new Color[0];
        [SerializeField] private Matrix4x4[] m_BindPoses = new Matrix4x4[0];

        public Mesh() { }

        // A copy, as MeshFilter.mesh makes on first access.
        internal Mesh(Mesh in_Source)
        {
            name = in_Source.name;
            m_Colors = (Color[])in_Source.m_Colors.Clone();
            m_BindPoses = (Matrix4x4[])in_Source.m_BindPoses.Clone();
        }

        // Like Unity, reading gives a copy of the array and writing stores a copy.
        public Color[] colors
        {
            get { return (Color[])(m_Colors ?? new Color[0]).Clone(); }
            set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; }
        }

        public Matrix4x4[] bindposes
        {
            get { return (Matrix4x4[])(m_BindPoses ?? new Matrix4x4[0]).Clone(); }
            set { m_BindPoses = value != null ? (Matrix4x4[])value.Clone() : new Matrix4x4[0]; }
        }
    }
}
