// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity can't run here): while enabled on a Canvas, that canvas's raycast-target graphics can be hit by the host's pointer (EventSystem.HostRaycastUI).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera
        {
            get
            {
                Canvas canvas = GetComponent<Canvas>();
                if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                    return null;
                return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            }
        }

        // Whether the pointer at the screen point hits the graphic: see EventSystem.HostRaycastUI.
        internal static bool Hits(Graphic in_Graphic, Vector2 in_ScreenPos)
        {
            if (in_Graphic == null || !in_Graphic.isActiveAndEnabled || !in_Graphic.raycastTarget)
                return false;
            Canvas canvas = in_Graphic.canvas;
            if (canvas == null)
                return false;
            bool raycasterOn = false;
            foreach (GraphicRaycaster r in canvas.GetComponents<GraphicRaycaster>())
            {
                if (r.isActiveAndEnabled)
                    raycasterOn = true;
            }
            if (!raycasterOn)
                return false;
            RectTransform rt = in_Graphic.rectTransform;
            if (rt == null || !ScreenRect(rt, canvas).Contains(in_ScreenPos))
                return false;
            return GroupsBlockRaycasts(in_Graphic.transform);
        }

        // CanvasGroups with blocksRaycasts off let the pointer through; the walk up stops after a group
        // that ignores its parents or at a Canvas with overrideSorting.
        private static bool GroupsBlockRaycasts(Transform in_Transform)
        {
            for (Transform t = in_Transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                        continue;
                    if (!group.blocksRaycasts)
                        return false;
                    if (group.ignoreParentGroups)
                        stop = true;
                }
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && c.overrideSorting)
                    stop = true;
                if (stop)
                    break;
            }
            return true;
        }

        internal static Rect ScreenRect(RectTransform in_Rect)
        {
            Graphic g = in_Rect.GetComponent<Graphic>();
            Canvas canvas = g != null ? g.canvas : in_Rect.GetComponentInParent<Canvas>();
            return ScreenRect(in_Rect, canvas);
        }

        // The screen rect around the RectTransform's corners: on a screen-space canvas world x/y are
        // screen x/y; on a world-space canvas the corners are projected by its camera (or the main one).
        internal static Rect ScreenRect(RectTransform in_Rect, Canvas in_Canvas)
        {
            Vector3[] corners = new Vector3[4];
            in_Rect.GetWorldCorners(corners);
            Camera cam = null;
            if (in_Canvas != null && in_Canvas.rootCanvas.renderMode == RenderMode.WorldSpace)
            {
                cam = in_Canvas.rootCanvas.worldCamera != null ? in_Canvas.rootCanvas.worldCamera : Camera.main;
                if (cam == null)
                    return Rect.zero;
            }
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            foreach (Vector3 corner in corners)
            {
                Vector3 p = corner;
                if (cam != null)
                {
                    p = cam.WorldToScreenPoint(corner);
                    if (p.z < 0f)
                        return Rect.zero;
                }
                xMin = Mathf.Min(xMin, p.x);
                yMin = Mathf.Min(yMin, p.y);
                xMax = Mathf.Max(xMax, p.x);
                yMax = Mathf.Max(yMax, p.y);
            }
            return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        }
    }
}
