using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Shows only the first characters of the attached text, removing the vertices of all later letters and their outlines.
	/// </summary>

	[RequireComponent(typeof(UnityEngine.UI.Text))]
	public class TypedTextEffect : BaseMeshEffect
	{
		[SerializeField] private int m_CharacterCount = 0;

		private const int g_VerticesPerLetter = 6;
		private const int g_VerticesPerOutline = g_VerticesPerLetter * 4;

		// whether our letters have an attached outline effect or not
		private bool m_OutlineActive;

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive() || m_CharacterCount < 0) {
				return;
			}
			List<UIVertex> vertexList = new List<UIVertex>();
			vh.GetUIVertexStream(vertexList);

			// we are only interested in the amount of visible letters
			// 6 vertices per letters default 
			// MORE: 24 additional vertices per outlined letter

			List<int> outlinedIndices = null;
			AdvancedOutline outline = GetComponent<AdvancedOutline>();
			m_OutlineActive = false;
			if (outline != null) {
				m_OutlineActive = true;
				outlinedIndices = outline.outlinedLetterIndices;
			}

			if (vertexList.Count == 0) {
				vh.Clear();
				return;
			}

			if (m_OutlineActive) {

				int outlineVertexCount = outlinedIndices.Count * g_VerticesPerOutline;
				int vExpected = m_CharacterCount * g_VerticesPerLetter + outlineVertexCount;

				int extra = vertexList.Count - vExpected;

				if (extra <= 0) {
					return;
				}

				vertexList.RemoveRange(vExpected, extra);

				// remove all outline vertices of hidden characters
				// wandering from end to start so our indices stay valid
				for (int i = outlinedIndices.Count - 1; i >= 0; i--) {
					if (outlinedIndices[i] >= m_CharacterCount) {
						vertexList.RemoveRange(i * g_VerticesPerOutline, g_VerticesPerOutline);
					}
				}

			} else {
				// all vertices from letters after given visible count have to be removed
				int startIndexOfRemovable = m_CharacterCount * g_VerticesPerLetter;

				int extraVertices = vertexList.Count - startIndexOfRemovable;

				if (extraVertices <= 0) {
					return;
				}

				vertexList.RemoveRange(startIndexOfRemovable, extraVertices);
			}

			vh.Clear();
			vh.AddUIVertexTriangleStream(vertexList);
		}

		public int CharacterCount {
			get { 
				return m_CharacterCount;
			}
			set {
				m_CharacterCount = value;
				if (graphic != null) {
					graphic.SetAllDirty();
				}
			}
		}
	}
}
