// Stand-in for Unity's player loop and object registry (Unity can't run here): activation with Awake/OnEnable/OnDisable, Start, the frame's phases, Invoke, destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs the player loop that Unity's native side would run, and has no public Unity
    /// counterpart. Scene objects land in one registry when built, and behaviours join a second one
    /// on their first Awake. Activation changes pass through UpdateActivation, which orders a
    /// tree's behaviours by the JSON execution order. Each RunFrame does Start, fixed steps, Update
    /// with Invoke and coroutines, LateUpdate, end of frame, timed destroys and then any pending
    /// scene load, in that order. ClearScene and Reset drop objects through DestroyNow, so every
    /// OnDisable in a tree runs before its OnDestroy calls.
    /// </summary>
    internal static class Engine
    {
        internal class InvokeEntry
        {
            public string method;
            public double time;
            public float repeatRate;
        }

        private struct PendingDestroy
        {
            public Object target;
            public double time;
        }

        private static readonly List<GameObject> g_GameObjects = new List<GameObject>();
        private static readonly List<Behaviour> g_Behaviours = new List<Behaviour>();
        private static readonly List<PendingDestroy> g_PendingDestroys = new List<PendingDestroy>();
        internal static readonly List<ScriptableObject> g_ScriptableObjects = new List<ScriptableObject>();
        internal static event Action OnFixedStep;        // physics
        internal static event Action OnAfterLateUpdate;  // animators
        private static double g_FixedTimeAccumulator;

        internal static void Register(GameObject in_GameObject) { g_GameObjects.Add(in_GameObject); }

        internal static int RootIndex(Transform in_Transform)
        {
            return g_GameObjects.Where(g => g.m_Transform.m_Parent == null).ToList().IndexOf(in_Transform.m_GameObject);
        }

        internal static IEnumerable<GameObject> AllGameObjects() { return g_GameObjects.Where(g => !g.m_Destroyed); }

        internal static IEnumerable<GameObject> ActiveGameObjects() { return g_GameObjects.ToArray().Where(g => g.activeInHierarchy); }

        internal static Component CreateComponent(Type in_Type)
        {
            if (!typeof(Component).IsAssignableFrom(in_Type) || in_Type.IsAbstract)
                throw new ArgumentException("Can't add component of type " + in_Type);
            return (Component)Activator.CreateInstance(in_Type, true);
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type in_Type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(in_Type))
                return g_ScriptableObjects.Where(s => !s.m_Destroyed && in_Type.IsInstanceOfType(s)).Cast<Object>().ToArray();
            if (in_Type == typeof(GameObject))
                return ActiveGameObjects().Cast<Object>().ToArray();
            List<Object> result = new List<Object>();
            foreach (GameObject go in ActiveGameObjects())
            {
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && in_Type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).m_Enabled))
                        result.Add(c);
                }
            }
            return result;
        }

        internal static IEnumerable<Component> ComponentsInChildren(GameObject in_Root, Type in_Type, bool in_IncludeInactive)
        {
            if (!in_IncludeInactive && !in_Root.activeInHierarchy && !in_Root.m_IsAsset)
                yield break;
            if (!in_IncludeInactive && in_Root.m_IsAsset && !in_Root.m_ActiveSelf)
                yield break;
            foreach (Component c in in_Root.m_Components.ToArray())
            {
                if (!c.m_Destroyed && in_Type.IsInstanceOfType(c))
                    yield return c;
            }
            foreach (Transform child in in_Root.m_Transform.m_Children.ToArray())
            {
                foreach (Component c in ComponentsInChildren(child.m_GameObject, in_Type, in_IncludeInactive))
                    yield return c;
            }
        }

        internal static IEnumerable<Component> ComponentsInParent(GameObject in_Start, Type in_Type, bool in_IncludeInactive)
        {
            for (Transform t = in_Start.m_Transform; t != null; t = t.m_Parent)
            {
                if (!in_IncludeInactive && !t.m_GameObject.activeInHierarchy && !t.m_GameObject.m_IsAsset)
                    continue;
                foreach (Component c in t.m_GameObject.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && in_Type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }

        // Brings each behaviour of the tree in line with its GameObject's activity: Awake once, then OnEnable/OnDisable.
        // The tree's behaviours go in the project's script execution order, then in hierarchy order.
        internal static void UpdateActivation(GameObject in_GameObject)
        {
            if (in_GameObject == null || in_GameObject.m_IsAsset || in_GameObject.m_Destroyed)
                return;
            List<Component> tree = new List<Component>();
            CollectTree(in_GameObject, tree);
            foreach (Component c in tree.OrderBy(c => ExecutionOrder(c.GetType())).ToArray())
                ActivateComponent(c);
        }

        private static void CollectTree(GameObject in_GameObject, List<Component> out_Components)
        {
            out_Components.AddRange(in_GameObject.m_Components);
            foreach (Transform child in in_GameObject.m_Transform.m_Children)
                CollectTree(child.m_GameObject, out_Components);
        }

        private static Dictionary<string, int> g_ExecutionOrder;

        // The project's script execution order settings: Assets/Resources/ScriptExecutionOrder.json, {"Full.Type.Name": order}; others are 0.
        private static int ExecutionOrder(Type in_Type)
        {
            if (g_ExecutionOrder == null)
            {
                string file = System.IO.Path.Combine(Application.dataPath, "Resources", "ScriptExecutionOrder.json");
                g_ExecutionOrder = System.IO.File.Exists(file)
                    ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, int>>(System.IO.File.ReadAllText(file))
                    : new Dictionary<string, int>();
            }
            int order;
            return g_ExecutionOrder.TryGetValue(in_Type.FullName, out order) ? order : 0;
        }

        internal static void ActivateComponent(Component in_Component)
        {
            Behaviour b = in_Component as Behaviour;
            if (b == null || b.m_Destroyed || b.m_GameObject == null)
                return;
            bool goActive = b.m_GameObject.activeInHierarchy;
            if (goActive && !b.m_Awoken)
            {
                b.m_Awoken = true;
                g_Behaviours.Add(b);
                Messages.Send(b, "Awake");
                if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy)
                    return;
            }
            bool live = goActive && b.m_Enabled && b.m_Awoken;
            if (live == b.m_IsLive)
                return;
            b.m_IsLive = live;
            if (live)
            {
                Messages.Send(b, "OnEnable");
            }
            else
            {
                if (!goActive && b is MonoBehaviour)
                    Coroutines.StopAll((MonoBehaviour)b);
                Messages.Send(b, "OnDisable");
            }
        }

        internal static void KeepOnLoad(Object in_Target)
        {
            GameObject go = in_Target as GameObject ?? (in_Target is Component ? ((Component)in_Target).m_GameObject : null);
            if (go != null)
                go.m_Transform.root.m_GameObject.m_KeepOnLoad = true;
        }

        internal static void ScheduleDestroy(Object in_Target, float in_Delay)
        {
            if (Object.IsNull(in_Target))
                return;
            g_PendingDestroys.Add(new PendingDestroy { target = in_Target, time = Time.g_Time + in_Delay });
        }

        internal static void DestroyNow(Object in_Target)
        {
            if (Object.IsNull(in_Target))
                return;
            GameObject go = in_Target as GameObject;
            if (go != null)
            {
                DisableTree(go);
                DestroyGameObject(go);
                if (go.m_Transform.m_Parent != null)
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                return;
            }
            Component c = in_Target as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    DestroyNow(c.m_GameObject);
                    return;
                }
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            if (in_Target is ScriptableObject)
                Messages.Send(in_Target, "OnDestroy");
            in_Target.m_Destroyed = true;
        }

        // Unity deactivates an object before destroying it: every OnDisable in the tree runs before any OnDestroy.
        private static void DisableTree(GameObject in_GameObject)
        {
            foreach (Component c in in_GameObject.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || !b.m_IsLive || b.m_Destroyed)
                    continue;
                b.m_IsLive = false;
                if (b is MonoBehaviour)
                    Coroutines.StopAll((MonoBehaviour)b);
                Messages.Send(b, "OnDisable");
            }
            foreach (Transform child in in_GameObject.m_Transform.m_Children.ToArray())
                DisableTree(child.m_GameObject);
        }

        private static void DestroyGameObject(GameObject in_GameObject)
        {
            foreach (Transform child in in_GameObject.m_Transform.m_Children.ToArray())
                DestroyGameObject(child.m_GameObject);
            foreach (Component c in in_GameObject.m_Components.ToArray())
                DestroyComponent(c);
            in_GameObject.m_Destroyed = true;
            g_GameObjects.Remove(in_GameObject);
        }

        private static void DestroyComponent(Component in_Component)
        {
            Behaviour b = in_Component as Behaviour;
            if (b != null && !b.m_Destroyed)
            {
                if (b is MonoBehaviour)
                {
                    Coroutines.StopAll((MonoBehaviour)b);
                    ((MonoBehaviour)b).m_Invokes.Clear();
                }
                if (b.m_IsLive)
                {
                    b.m_IsLive = false;
                    Messages.Send(b, "OnDisable");
                }
                if (b.m_Awoken)
                    Messages.Send(b, "OnDestroy");
                g_Behaviours.Remove(b);
            }
            in_Component.m_Destroyed = true;
        }

        // One frame of the player loop.
        internal static void RunFrame()
        {
            Time.BeginFrame();

            foreach (Behaviour b in g_Behaviours.ToArray())
            {
                if (b.m_IsLive && !b.m_Started && !b.m_Destroyed)
                {
                    b.m_Started = true;
                    Messages.Send(b, "Start");
                }
            }

            g_FixedTimeAccumulator += Time.deltaTime;
            while (g_FixedTimeAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                g_FixedTimeAccumulator -= Time.fixedDeltaTime;
                Time.inFixedTimeStep = true;
                SendToLive("FixedUpdate");
                if (OnFixedStep != null)
                    OnFixedStep();
                Coroutines.Run(Coroutines.Phase.FixedUpdate);
                Time.inFixedTimeStep = false;
            }

            SendToLive("Update");
            RunInvokes();
            Coroutines.Run(Coroutines.Phase.Update);
            SendToLive("LateUpdate");
            if (OnAfterLateUpdate != null)
                OnAfterLateUpdate();
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            RunDestroys();
            SceneManagement.SceneManager.ProcessPendingLoad();
        }

        private static void SendToLive(string in_Message)
        {
            foreach (Behaviour b in g_Behaviours.ToArray())
            {
                if (b.m_IsLive && b.m_Started && !b.m_Destroyed && Messages.Has(b, in_Message))
                    Messages.Send(b, in_Message);
            }
        }

        private static void RunInvokes()
        {
            foreach (Behaviour b in g_Behaviours.ToArray())
            {
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb == null || mb.m_Invokes.Count == 0 || mb.m_Destroyed)
                    continue;
                foreach (InvokeEntry entry in mb.m_Invokes.ToArray())
                {
                    if (Time.g_Time < entry.time || !mb.m_Invokes.Contains(entry))
                        continue;
                    if (entry.repeatRate > 0f)
                        entry.time += entry.repeatRate;
                    else
                        mb.m_Invokes.Remove(entry);
                    if (!mb.m_GameObject.activeInHierarchy && entry.repeatRate > 0f)
                        continue;
                    Messages.Send(mb, entry.method);
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy p in g_PendingDestroys.ToArray())
            {
                if (p.time <= Time.g_Time)
                {
                    g_PendingDestroys.Remove(p);
                    DestroyNow(p.target);
                }
            }
        }

        // Scene change: everything not kept by DontDestroyOnLoad goes at once.
        internal static void ClearScene()
        {
            foreach (GameObject go in g_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_KeepOnLoad)
                    DestroyNow(go);
            }
            g_PendingDestroys.RemoveAll(p => Object.IsNull(p.target));
        }

        internal static void SendToAll(string in_Message, params object[] in_Args)
        {
            foreach (Behaviour b in g_Behaviours.ToArray())
            {
                if (b.m_IsLive && !b.m_Destroyed && Messages.Has(b, in_Message))
                    Messages.Send(b, in_Message, in_Args);
            }
        }

        // Forgets everything: a fresh engine for the next run (tests).
        internal static void Reset()
        {
            foreach (GameObject go in g_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    DestroyNow(go);
            }
            g_GameObjects.Clear();
            g_Behaviours.Clear();
            g_PendingDestroys.Clear();
            g_ScriptableObjects.Clear();
            Coroutines.g_All.Clear();
            g_FixedTimeAccumulator = 0f;
            g_ExecutionOrder = null;
        }
    }
}
