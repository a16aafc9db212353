// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity can't run here): colour, material, raycast target and the canvas it belongs to; no mesh is built or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material g_DefaultMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        // The material UI graphics share when none is set.
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (g_DefaultMaterial == null)
                {
                    g_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                    g_DefaultMaterial.name = "Default UI Material";
                }
                return g_DefaultMaterial;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                    return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The nearest active and enabled Canvas on this object or above it.
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    foreach (Canvas c in t.GetComponents<Canvas>())
                    {
                        if (c.isActiveAndEnabled)
                            return c;
                    }
                }
                return null;
            }
        }

        // Unity rebuilds the mesh / material before the next draw; nothing is drawn here.
        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
