using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Outline for UI Text that outlines letter by letter and skips letters without a visible quad
    /// (spaces). The mesh it leaves is: for each entry of outlinedLetterIndices, in order, the 4
    /// offset copies of that letter's quad (6 vertices each, 24 per letter), followed by all original
    /// letter vertices. TypedTextEffect relies on that layout and on outlinedLetterIndices, so it has
    /// to come after this component on the GameObject.
    /// </summary>
    [AddComponentMenu("UI/Effects/Advanced Outline")]
    public class AdvancedOutline : BaseMeshEffect
    {
        private const int g_VerticesPerLetter = 6;

        [SerializeField] private Color   m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool    m_UseGraphicAlpha = true;

        private List<int> m_OutlinedLetterIndices = new List<int>();

        public override void ModifyMesh(VertexHelper vh)
        {
            m_OutlinedLetterIndices.Clear();

            if (!IsActive())
                return;

            List<UIVertex> letterVertices = new List<UIVertex>();
            vh.GetUIVertexStream(letterVertices);
            if (letterVertices.Count == 0)
                return;

            List<UIVertex> result = new List<UIVertex>(letterVertices.Count * 5);
            int letterCount = letterVertices.Count / g_VerticesPerLetter;

            for (int iLetter = 0; iLetter < letterCount; ++iLetter)
            {
                int start = iLetter * g_VerticesPerLetter;
                if (!HasVisibleQuad(letterVertices, start))
                    continue;

                m_OutlinedLetterIndices.Add(iLetter);
                AddOutlineCopy(letterVertices, start, result,  m_EffectDistance.x,  m_EffectDistance.y);
                AddOutlineCopy(letterVertices, start, result,  m_EffectDistance.x, -m_EffectDistance.y);
                AddOutlineCopy(letterVertices, start, result, -m_EffectDistance.x,  m_EffectDistance.y);
                AddOutlineCopy(letterVertices, start, result, -m_EffectDistance.x, -m_EffectDistance.y);
            }

            result.AddRange(letterVertices);

            vh.Clear();
            vh.AddUIVertexTriangleStream(result);
        }

        #region Accessors

        /// <summary>
        /// Indices of the letters that got an outline in the last mesh update, in mesh order.
        /// </summary>
        public List<int> outlinedLetterIndices { get { return m_OutlinedLetterIndices; } }

        #endregion

        private static bool HasVisibleQuad(List<UIVertex> in_Vertices, int in_Start)
        {
            Vector3 min = in_Vertices[in_Start].position;
            Vector3 max = min;
            for (int iIndex = in_Start + 1; iIndex < in_Start + g_VerticesPerLetter; ++iIndex)
            {
                min = Vector3.Min(min, in_Vertices[iIndex].position);
                max = Vector3.Max(max, in_Vertices[iIndex].position);
            }

            return (max.x - min.x) > Mathf.Epsilon && (max.y - min.y) > Mathf.Epsilon;
        }

        private void AddOutlineCopy(List<UIVertex> in_Vertices, int in_Start, List<UIVertex> out_Result, float in_X, float in_Y)
        {
            for (int iIndex = in_Start; iIndex < in_Start + g_VerticesPerLetter; ++iIndex)
            {
                UIVertex vertex = in_Vertices[iIndex];
                vertex.position += new Vector3(in_X, in_Y, 0f);

                Color32 color = m_EffectColor;
                if (m_UseGraphicAlpha)
                    color.a = (byte)((color.a * vertex.color.a) / 255);
                vertex.color = color;

                out_Result.Add(vertex);
            }
        }
    }
}
