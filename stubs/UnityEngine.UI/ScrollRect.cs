// Stand-in for UnityEngine.UI.ScrollRect (Unity can't run here): the normalized scroll positions, read from and written to where the content lies in the viewport; no dragging or inertia.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private RectTransform m_Viewport;

        // Without content the positions are plain values.
        private Vector2 m_StoredPosition = Vector2.zero;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        private RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        // The content's rect and the view's rect, both in the view's local space.
        private bool GetBounds(out Rect out_Content, out Rect out_View)
        {
            out_Content = Rect.zero;
            out_View = Rect.zero;
            RectTransform view = viewRect;
            if (m_Content == null || view == null)
                return false;
            // Reads the content's corners afresh on each call and keeps their true size; Unity's
            // ScrollRect widens the content bounds to the view's size when the content is smaller,
            // which this stub does not.
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            foreach (Vector3 corner in corners)
            {
                Vector3 local = view.InverseTransformPoint(corner);
                xMin = Mathf.Min(xMin, local.x);
                yMin = Mathf.Min(yMin, local.y);
                xMax = Mathf.Max(xMax, local.x);
                yMax = Mathf.Max(yMax, local.y);
            }
            out_Content = new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
            out_View = view.rect;
            return true;
        }

        // 0 = content's left (bottom) edge at the view's, 1 = its right (top) edge at the view's.
        private float GetNormalizedPosition(int in_Axis)
        {
            Rect content, view;
            if (!GetBounds(out content, out view))
                return in_Axis == 0 ? m_StoredPosition.x : m_StoredPosition.y;
            float contentMin = in_Axis == 0 ? content.xMin : content.yMin;
            float viewMin = in_Axis == 0 ? view.xMin : view.yMin;
            float hidden = (in_Axis == 0 ? content.width - view.width : content.height - view.height);
            if (hidden <= 0f)
                return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        private void SetNormalizedPosition(float in_Value, int in_Axis)
        {
            Rect content, view;
            if (!GetBounds(out content, out view))
            {
                if (in_Axis == 0)
                    m_StoredPosition.x = in_Value;
                else
                    m_StoredPosition.y = in_Value;
                return;
            }
            float contentMin = in_Axis == 0 ? content.xMin : content.yMin;
            float viewMin = in_Axis == 0 ? view.xMin : view.yMin;
            // This can be negative when the content is smaller than the view, so a value then
            // moves the content within the view; in Unity the widened bounds make it zero.
            float hidden = (in_Axis == 0 ? content.width - view.width : content.height - view.height);
            float newContentMin = viewMin - in_Value * hidden;
            float delta = newContentMin - contentMin;
            if (Mathf.Abs(delta) < 0.001f)
                return;
            Vector3 localDelta = in_Axis == 0 ? new Vector3(delta, 0f, 0f) : new Vector3(0f, delta, 0f);
            m_Content.position += viewRect.TransformVector(localDelta);
        }
    }
}
