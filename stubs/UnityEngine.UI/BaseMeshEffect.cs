// Stand-in for UnityEngine.UI.BaseMeshEffect, Shadow and Outline (Unity can't run here): mesh effects on a Graphic with their settings; ModifyMesh works on a VertexHelper when called (nothing is drawn, so the engine doesn't call it).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        [System.NonSerialized] private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                    m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        protected override void OnDisable()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
            base.OnDisable();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get { return m_EffectColor; }
            set
            {
                m_EffectColor = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                // Stored unclamped in this stub, while Unity's Shadow limits each component of the
                // distance to ±600.
                m_EffectDistance = value;
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            // Unlike Unity's Shadow, this setter doesn't call SetVerticesDirty, so a change here
            // marks nothing for a rebuild.
            set { m_UseGraphicAlpha = value; }
        }

        // Copies of the given vertices, moved by the offset and coloured with the effect colour, go before them.
        protected void AddShadowCopy(List<UIVertex> in_Verts, int in_Start, int in_End, Vector2 in_Offset)
        {
            for (int i = in_Start; i < in_End; ++i)
            {
                UIVertex v = in_Verts[i];
                in_Verts.Add(v);
                v.position = new Vector3(v.position.x + in_Offset.x, v.position.y + in_Offset.y, v.position.z);
                Color32 c = m_EffectColor;
                if (m_UseGraphicAlpha)
                    c.a = (byte)(c.a * in_Verts[i].color.a / 255);
                v.color = c;
                in_Verts[i] = v;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            AddShadowCopy(verts, 0, verts.Count, m_EffectDistance);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;
            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int count = verts.Count;
            Vector2 d = effectDistance;
            // four shadow copies (one per diagonal), the original vertices last so they are drawn on top
            AddShadowCopy(verts, 0, count, new Vector2(d.x, d.y));
            AddShadowCopy(verts, count, count * 2, new Vector2(d.x, -d.y));
            AddShadowCopy(verts, count * 2, count * 3, new Vector2(-d.x, d.y));
            AddShadowCopy(verts, count * 3, count * 4, new Vector2(-d.x, -d.y));
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
