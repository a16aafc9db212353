// Stand-in for UnityEngine.Canvas, CanvasGroup and RenderMode (Unity can't run here): sorting, render mode and scale state; a root screen-space canvas drives its RectTransform to cover the screen each frame, so that UI world positions are screen positions.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private float m_ScaleFactor = 1f;

        // Screen-space canvases of this stand-in (Overlay and Camera alike) keep their UI in screen
        // coordinates: world position == screen position; worldCamera is kept, not used to place them.
        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                if (value <= 0f)
                    return;
                m_ScaleFactor = value;
            }
        }

        // The nearest enabled Canvas above this one, or null.
        private Canvas ParentCanvas()
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                foreach (Canvas c in t.GetComponents<Canvas>())
                {
                    if (c.isActiveAndEnabled)
                        return c;
                }
            }
            return null;
        }

        public bool isRootCanvas { get { return ParentCanvas() == null; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Canvas c = ParentCanvas(); c != null; c = c.ParentCanvas())
                    root = c;
                return root;
            }
        }

        // The canvas whose sortingOrder this one draws with: itself if root or overriding, else its parent's.
        internal Canvas sortingCanvas
        {
            get
            {
                Canvas c = this;
                while (!c.m_OverrideSorting)
                {
                    Canvas parent = c.ParentCanvas();
                    if (parent == null)
                        break;
                    c = parent;
                }
                return c;
            }
        }

        private static readonly List<Canvas> g_Live = new List<Canvas>();

        static Canvas()
        {
            Engine.OnAfterLateUpdate += DriveRootCanvases;
        }

        private void OnEnable() { g_Live.Add(this); }
        private void OnDisable() { g_Live.Remove(this); }

        // A root screen-space canvas covers the screen, as in Unity: pivot in the middle at the screen
        // centre, size = screen / scaleFactor, scale = scaleFactor. Done where Unity does it, when the
        // frame is drawn (after LateUpdate), and before the host's UI raycasts.
        internal void DriveRoot()
        {
            if (!isActiveAndEnabled || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas)
                return;
            RectTransform rt = transform as RectTransform;
            if (rt == null)
                return;
            float s = m_ScaleFactor > 0f ? m_ScaleFactor : 1f;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            rt.localScale = new Vector3(s, s, s);
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        internal static void DriveRootCanvases()
        {
            g_Live.RemoveAll(c => c == null);
            foreach (Canvas c in g_Live.ToArray())
                c.DriveRoot();
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set { m_IgnoreParentGroups = value; }
        }
    }
}
