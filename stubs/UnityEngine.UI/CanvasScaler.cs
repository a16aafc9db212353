// Stand-in for UnityEngine.UI.CanvasScaler (Unity can't run here): the scaling settings, and each frame the root Canvas's scaleFactor computed from Screen size as Unity's modes do.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] private ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] private float m_MatchWidthOrHeight = 0f;

        public ScaleMode uiScaleMode
        {
            get { return m_UiScaleMode; }
            set { m_UiScaleMode = value; }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }

        public ScreenMatchMode screenMatchMode
        {
            get { return m_ScreenMatchMode; }
            set { m_ScreenMatchMode = value; }
        }

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        private void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace)
                return;
            canvas.scaleFactor = ComputeScale();
        }

        private float ComputeScale()
        {
            // ConstantPhysicalSize isn't computed in this stub: it falls back to the plain
            // scaleFactor, as ConstantPixelSize does. Unity derives that mode's scale from
            // Screen.dpi and the physical unit.
            if (m_UiScaleMode != ScaleMode.ScaleWithScreenSize)
                return m_ScaleFactor;
            if (m_ReferenceResolution.x <= 0f || m_ReferenceResolution.y <= 0f)
                return 1f;
            float w = Screen.width / m_ReferenceResolution.x;
            float h = Screen.height / m_ReferenceResolution.y;
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.Expand:
                    return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink:
                    return Mathf.Max(w, h);
                default:
                    // weighted in log space between the width and the height ratio
                    float logW = Mathf.Log(w, 2f), logH = Mathf.Log(h, 2f);
                    return Mathf.Pow(2f, Mathf.Lerp(logW, logH, m_MatchWidthOrHeight));
            }
        }
    }
}
