// Stand-in for UnityEngine.GameObject (Unity can't run here): components, activation, tags, layers and the Find functions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates GameObject on top of the Engine registry, and differs from Unity where noted below.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;          // a prefab loaded from Resources: data, never awake
        internal bool m_KeepOnLoad;
        internal int m_Layer;
        internal string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false) { }

        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string in_Name, bool in_IsAsset, bool in_RectTransform)
        {
            this.name = in_Name;
            m_IsAsset = in_IsAsset;
            m_Transform = in_RectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!m_IsAsset)
                Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed || !m_ActiveSelf)
                    return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        public bool isStatic { get; set; }

        public int layer
        {
            get { return m_Layer; }
            // Any value is stored here, while Unity accepts only layers 0 to 31 and logs an error
            // otherwise.
            set { m_Layer = value; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is taken here and null becomes "Untagged", while Unity throws for a tag
            // that is not defined.
            set { m_Tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Always the active scene here, while in Unity it is the object's own scene, such as the
        /// DontDestroyOnLoad scene for kept objects.
        /// </summary>
        public UnityEngine.SceneManagement.Scene scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); } }

        public bool CompareTag(string in_Tag) { return m_Tag == in_Tag; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            m_ActiveSelf = value;
            if (!value)
                Physics.ForgetContacts(this);
            Engine.UpdateActivation(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return m_Transform;
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    m_Transform.CopyTo(rt);
                    int index = m_Components.IndexOf(m_Transform);
                    m_Components[index] = rt;
                    m_Transform = rt;
                }
                return m_Transform;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
                }
            }
            Component component = Engine.CreateComponent(componentType);
            AttachComponent(component);
            if (!m_IsAsset)
                Engine.ActivateComponent(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!IsNull(c) && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            return m_Components.FirstOrDefault(c => !IsNull(c) && (c.GetType().Name == type || c.GetType().FullName == type));
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component[] GetComponents(Type type)
        {
            return m_Components.Where(c => !IsNull(c) && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return Engine.ComponentsInChildren(this, type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.ComponentsInChildren(this, typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Engine.ComponentsInChildren(this, type, includeInactive).ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            return Engine.ComponentsInParent(this, type, false).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return Engine.ComponentsInParent(this, typeof(T), includeInactive).Cast<T>().ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour && !IsNull(c))
                    received |= Messages.SendWithArgument(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>
        /// The options argument is ignored here, so a missing receiver is never reported, unlike
        /// Unity with RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
                t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument never reaches a SendMessage that could report a missing
            // receiver, so it has no effect here, unlike Unity.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                    child.gameObject.BroadcastMessage(methodName, parameter, options);
            }
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Engine.ActiveGameObjects().Where(g => g.transform.parent == null && g.name == rootName))
                {
                    if (slash < 0)
                        return root;
                    Transform found = root.transform.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                        return found.gameObject;
                }
                return null;
            }
            return Engine.ActiveGameObjects().FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject FindWithTag(string tag) { return Engine.ActiveGameObjects().FirstOrDefault(g => g.m_Tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.ActiveGameObjects().Where(g => g.m_Tag == tag).ToArray(); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Gives a bare object with only a Transform, while Unity also adds a mesh filter, a
            // mesh renderer and a matching collider.
            return new GameObject(type.ToString());
        }
    }

    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
}
