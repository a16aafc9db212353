// Stand-in for UnityEngine.UI.RawImage (Unity can't run here): texture and UV rect, kept as state.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value)
                    return;
                m_Texture = value;
                SetMaterialDirty();
            }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set
            {
                // Marks vertices dirty even for an unchanged rect; Unity's RawImage returns early
                // in that case.
                m_UVRect = value;
                SetVerticesDirty();
            }
        }
    }
}
