// Stand-in for UnityEngine.UI.VertexHelper (Unity can't run here): the vertex and triangle lists a mesh effect reads and rewrites.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Vertices.Count; } }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        private void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        // The triangles as a flat list, three vertices each.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null)
                return;
            stream.Clear();
            foreach (int index in m_Indices)
                stream.Add(m_Vertices[index]);
        }

        // Adds a flat list of triangles, three vertices each.
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null)
                return;
            int start = m_Vertices.Count;
            m_Vertices.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3)
                AddTriangle(start + i, start + i + 1, start + i + 2);
        }
    }
}
