// Stand-in for UnityEngine.EventSystems.EventSystem (Unity can't run here): EventSystem.current, IsPointerOverGameObject, and the host's pointer hooks (the Player is the device).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> g_EventSystems = new List<EventSystem>();

        // The first enabled EventSystem (the one enabled earliest), or null when there is none.
        public static EventSystem current
        {
            get
            {
                g_EventSystems.RemoveAll(e => e == null);
                return g_EventSystems.Count > 0 ? g_EventSystems[0] : null;
            }
            set
            {
                int index = g_EventSystems.IndexOf(value);
                if (index >= 0)
                {
                    g_EventSystems.RemoveAt(index);
                    g_EventSystems.Insert(0, value);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!g_EventSystems.Contains(this))
                g_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            g_EventSystems.Remove(this);
            base.OnDisable();
        }

        // True while a pointer press that hit a UI object is in progress, and after its release over a UI object
        // until the host calls HostClearPointerOverUI() (so the frame that sees the click also sees the UI under it).
        // Every pointer id answers the same: the host feeds one pointer.
        public bool IsPointerOverGameObject() { return g_PointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return g_PointerOverUI; }

        // ------------------------------------------------------------------------------------------
        // Host region: called by the Player (the device), never by the game. The pointer is the left
        // mouse button (pointerId -1). Handlers run at once, inside the call, as Unity's input module
        // runs them before the scripts' Update; a handler's exception is logged and the rest go on.
        //
        //  HostPointerDown(target, pos)  press: IPointerDownHandler on the first object from target up
        //                                that has one (else the first with an IPointerClickHandler takes
        //                                the press); IsPointerOverGameObject() becomes true.
        //  HostPointerUp(target, pos)    release: IPointerUpHandler on the pressed object, then
        //                                IPointerClickHandler on it if the release is over the same
        //                                click handler (target up); IsPointerOverGameObject() tells
        //                                whether the release is over a UI object.
        //  HostClearPointerOverUI()      the host calls it after running the frame of a release:
        //                                IsPointerOverGameObject() goes false unless a press is still held.
        //  HostRaycastUI(pos)            the topmost UI object the pointer would hit there, or null.
        //  HostScreenRect/HostScreenPoint where a UI object lies on the screen.
        //  HostReset()                   forget the pointer (EngineHost.Reset calls it).
        //
        // A null target means "whatever HostRaycastUI(pos) finds"; a press that finds nothing is no UI
        // press (returns false, IsPointerOverGameObject() false) and the game may treat it as a world touch.
        // ------------------------------------------------------------------------------------------

        private static bool g_PointerOverUI;
        private static PointerEventData g_Pointer;     // the press in progress, or null

        public static bool HostPointerDown(GameObject target, Vector2 screenPos)
        {
            if (g_Pointer != null)
                HostPointerUp(null, g_Pointer.position);

            GameObject hit = target != null ? target : HostRaycastUI(screenPos);
            g_PointerOverUI = hit != null;
            if (hit == null)
                return false;

            PointerEventData data = new PointerEventData(current);
            data.pointerId = -1;
            data.button = PointerEventData.InputButton.Left;
            data.position = screenPos;
            data.pressPosition = screenPos;
            data.delta = Vector2.zero;
            data.pointerEnter = hit;
            data.rawPointerPress = hit;
            data.eligibleForClick = true;
            data.clickTime = Time.unscaledTime;
            data.clickCount = 1;
            g_Pointer = data;

            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(hit, data, (h, d) => h.OnPointerDown(d));
            if (pressed == null)
                pressed = GetEventHandler<IPointerClickHandler>(hit);
            data.pointerPress = pressed;
            return true;
        }

        // Returns true when a click was delivered.
        public static bool HostPointerUp(GameObject target, Vector2 screenPos)
        {
            PointerEventData data = g_Pointer;
            if (data == null)
                return false;
            g_Pointer = null;

            data.delta = screenPos - data.position;
            data.position = screenPos;
            GameObject over = target != null ? target : HostRaycastUI(screenPos);
            data.pointerEnter = over;
            g_PointerOverUI = over != null;

            GameObject pressed = data.pointerPress;
            if (pressed != null)
                Execute<IPointerUpHandler>(pressed, data, (h, d) => h.OnPointerUp(d));

            bool clicked = false;
            GameObject clickHandler = over != null ? GetEventHandler<IPointerClickHandler>(over) : null;
            if (pressed != null && pressed == clickHandler && data.eligibleForClick)
                clicked = Execute<IPointerClickHandler>(pressed, data, (h, d) => h.OnPointerClick(d));

            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            return clicked;
        }

        public static void HostClearPointerOverUI()
        {
            g_PointerOverUI = g_Pointer != null;
        }

        public static void HostReset()
        {
            g_Pointer = null;
            g_PointerOverUI = false;
            g_EventSystems.RemoveAll(e => e == null);
        }

        // The topmost active raycast target under the point: a Graphic (Image, RawImage, Text...) that is
        // active and enabled, has raycastTarget, belongs to a Canvas whose GraphicRaycaster is enabled, is
        // not let through by a CanvasGroup with blocksRaycasts off (up to one with ignoreParentGroups, or
        // to a Canvas with overrideSorting), and whose screen rect contains the point. Topmost: overlay
        // canvases above camera/world ones, then the higher sorting order (of the nearest Canvas with
        // overrideSorting, or the root Canvas), then the later in hierarchy order (depth first, later
        // siblings on top).
        public static GameObject HostRaycastUI(Vector2 screenPos)
        {
            Canvas.DriveRootCanvases();
            Graphic best = null;
            int bestPriority = 0, bestOrder = 0;
            List<int> bestPath = null;
            foreach (Graphic graphic in Object.FindObjectsOfType<Graphic>())
            {
                if (!GraphicRaycaster.Hits(graphic, screenPos))
                    continue;
                Canvas canvas = graphic.canvas;
                int priority = canvas.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? 1 : 0;
                int order = canvas.sortingCanvas.sortingOrder;
                List<int> path = HierarchyPath(graphic.transform);
                if (best != null)
                {
                    if (priority != bestPriority)
                    {
                        if (priority < bestPriority)
                            continue;
                    }
                    else if (order != bestOrder)
                    {
                        if (order < bestOrder)
                            continue;
                    }
                    else if (ComparePaths(path, bestPath) < 0)
                        continue;
                }
                best = graphic;
                bestPriority = priority;
                bestOrder = order;
                bestPath = path;
            }
            return best != null ? best.gameObject : null;
        }

        // The screen rect of a UI object (its RectTransform), as the raycast sees it.
        public static Rect HostScreenRect(GameObject target)
        {
            Canvas.DriveRootCanvases();
            RectTransform rt = target != null ? target.transform as RectTransform : null;
            return rt != null ? GraphicRaycaster.ScreenRect(rt) : Rect.zero;
        }

        public static Vector2 HostScreenPoint(GameObject target)
        {
            Rect r = HostScreenRect(target);
            return new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
        }

        // Sibling indices from the scene root down: depth-first order compares these lexicographically.
        private static List<int> HierarchyPath(Transform in_Transform)
        {
            List<int> path = new List<int>();
            for (Transform t = in_Transform; t != null; t = t.parent)
                path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        private static int ComparePaths(List<int> a, List<int> b)
        {
            int n = Math.Min(a.Count, b.Count);
            for (int i = 0; i < n; ++i)
            {
                if (a[i] != b[i])
                    return a[i] < b[i] ? -1 : 1;
            }
            return a.Count.CompareTo(b.Count);   // a child is drawn after (above) its parent
        }

        // The handlers of kind T on the object: components that are T and, if Behaviours, active and enabled.
        private static List<T> Handlers<T>(GameObject in_GameObject) where T : class, IEventSystemHandler
        {
            List<T> result = new List<T>();
            if (in_GameObject == null || !in_GameObject.activeInHierarchy)
                return result;
            foreach (Component c in in_GameObject.GetComponents<Component>())
            {
                T handler = c as T;
                if (handler == null)
                    continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                    continue;
                result.Add(handler);
            }
            return result;
        }

        private static bool Execute<T>(GameObject in_Target, PointerEventData in_Data, Action<T, PointerEventData> in_Functor) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(in_Target);
            foreach (T handler in handlers)
            {
                try
                {
                    in_Functor(handler, in_Data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        // Runs the handlers on the first object from the target up that has any; returns that object.
        private static GameObject ExecuteHierarchy<T>(GameObject in_Target, PointerEventData in_Data, Action<T, PointerEventData> in_Functor) where T : class, IEventSystemHandler
        {
            for (Transform t = in_Target != null ? in_Target.transform : null; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, in_Data, in_Functor))
                    return t.gameObject;
            }
            return null;
        }

        private static GameObject GetEventHandler<T>(GameObject in_Target) where T : class, IEventSystemHandler
        {
            for (Transform t = in_Target != null ? in_Target.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                    return t.gameObject;
            }
            return null;
        }
    }
}
