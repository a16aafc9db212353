// Stand-in for UnityEngine.Sprite (Unity can't run here): a named blank image with a pixel rect and pixels per unit; a placeholder is 100 x 100 pixels at 100 pixels per unit.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        [SerializeField] private float m_PixelsPerUnit = 100f;

        private Sprite() { }

        public Rect rect { get { return m_Rect; } }

        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        // Local bounds around a centred pivot, in world units.
        public Bounds bounds
        {
            get
            {
                float ppu = m_PixelsPerUnit != 0f ? m_PixelsPerUnit : 1f;
                return new Bounds(Vector3.zero, new Vector3(m_Rect.width / ppu, m_Rect.height / ppu, 0f));
            }
        }
    }
}
