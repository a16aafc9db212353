// Stand-in for UnityEngine.Resources (Unity can't run here): assets are JSON files under Assets/Resources, one asset per file — prefabs, ScriptableObjects and other data objects; art is a blank placeholder named in the data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance) { return AssetLoader.Load(path, systemTypeInstance); }
    }

    internal static class AssetLoader
    {
        private static readonly Dictionary<string, Object> g_Cache = new Dictionary<string, Object>();

        private class Context
        {
            public GameObject root;
            public string path;
        }

        internal static void ClearCache() { g_Cache.Clear(); }

        internal static Object Load(string in_Path, Type in_Type)
        {
            Object asset = LoadAsset(in_Path);
            if (asset == null)
                return null;
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(in_Type))
                return go.GetComponent(in_Type);
            return in_Type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object LoadAsset(string in_Path)
        {
            Object asset;
            if (g_Cache.TryGetValue(in_Path, out asset))
                return asset;
            // Only a .json file is found here, so an image, sound or other file that Unity would
            // load from the same path gives null.
            string file = Path.Combine(Application.dataPath, "Resources", in_Path + ".json");
            if (!File.Exists(file))
                return null;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement root = doc.RootElement;
                Context ctx = new Context { path = in_Path };
                if (root.TryGetProperty("components", out _) || !root.TryGetProperty("type", out _))
                {
                    GameObject go = BuildPrefab(root, ctx);
                    g_Cache[in_Path] = go;
                    return go;
                }
                Type type = Serializer.FindType(root.GetProperty("type").GetString());
                Object obj = (Object)Serializer.Create(type);
                obj.name = Path.GetFileName(in_Path);
                g_Cache[in_Path] = obj;
                Fill(obj, root, ctx);
                Serializer.ApplyDefaults(obj);
                if (obj is ScriptableObject)
                    ScriptableObject.Awaken((ScriptableObject)obj);
                return obj;
            }
        }

        private static GameObject BuildPrefab(JsonElement in_Root, Context in_Context)
        {
            List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root = BuildNode(in_Root, pending, Path.GetFileName(in_Context.path));
            in_Context.root = root;
            foreach (KeyValuePair<Component, JsonElement> p in pending)
                Fill(p.Key, p.Value, in_Context);
            foreach (KeyValuePair<Component, JsonElement> p in pending)
                Serializer.ApplyDefaults(p.Key);
            return root;
        }

        private static GameObject BuildNode(JsonElement in_Node, List<KeyValuePair<Component, JsonElement>> in_Pending, string in_DefaultName)
        {
            JsonElement value;
            string name = in_Node.TryGetProperty("name", out value) ? value.GetString() : in_DefaultName;
            JsonElement components;
            bool hasComponents = in_Node.TryGetProperty("components", out components);
            bool rect = hasComponents && components.EnumerateArray().Any(c => c.TryGetProperty("type", out value) && (value.GetString() == "UnityEngine.RectTransform" || value.GetString() == "RectTransform"));
            GameObject go = new GameObject(name, true, rect);
            if (in_Node.TryGetProperty("tag", out value))
                go.tag = value.GetString();
            if (in_Node.TryGetProperty("layer", out value))
                go.layer = value.ValueKind == JsonValueKind.Number ? value.GetInt32() : LayerMask.NameToLayer(value.GetString());
            if (in_Node.TryGetProperty("active", out value))
                go.m_ActiveSelf = value.GetBoolean();
            if (hasComponents)
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    Type type = Serializer.FindType(c.GetProperty("type").GetString());
                    if (typeof(Transform).IsAssignableFrom(type))
                    {
                        ApplyTransform(go.m_Transform, c);
                        continue;
                    }
                    Component component = Engine.CreateComponent(type);
                    go.AttachComponent(component);
                    in_Pending.Add(new KeyValuePair<Component, JsonElement>(component, c));
                }
                foreach (Component c in go.m_Components.ToArray())
                    AddRequired(go, c.GetType(), in_Pending);
            }
            if (in_Node.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray())
                {
                    GameObject childGo = BuildNode(child, in_Pending, "GameObject");
                    childGo.m_Transform.m_Parent = go.m_Transform;
                    go.m_Transform.m_Children.Add(childGo.m_Transform);
                }
            }
            return go;
        }

        private static void AddRequired(GameObject in_GameObject, Type in_Type, List<KeyValuePair<Component, JsonElement>> in_Pending)
        {
            foreach (RequireComponent req in in_Type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t == null || in_GameObject.GetComponent(t) != null || typeof(Transform).IsAssignableFrom(t) || t.IsAbstract)
                        continue;
                    Component added = Engine.CreateComponent(t);
                    in_GameObject.AttachComponent(added);
                    in_Pending.Add(new KeyValuePair<Component, JsonElement>(added, default(JsonElement)));
                    AddRequired(in_GameObject, t, in_Pending);
                }
            }
        }

        private static void ApplyTransform(Transform in_Transform, JsonElement in_Data)
        {
            foreach (JsonProperty p in in_Data.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "position":
                    case "localPosition":
                        in_Transform.m_LocalPosition = (Vector3)ToValue(p.Value, typeof(Vector3), null);
                        break;
                    case "rotation":
                    case "localRotation":
                        in_Transform.m_LocalRotation = (Quaternion)ToValue(p.Value, typeof(Quaternion), null);
                        break;
                    case "scale":
                    case "localScale":
                        in_Transform.m_LocalScale = (Vector3)ToValue(p.Value, typeof(Vector3), null);
                        break;
                    case "type":
                        break;
                    default:
                        SetMember(in_Transform, p.Name, p.Value, null);
                        break;
                }
            }
        }

        private static void Fill(object in_Target, JsonElement in_Data, Context in_Context)
        {
            if (in_Data.ValueKind != JsonValueKind.Object)
                return;
            foreach (JsonProperty p in in_Data.EnumerateObject())
            {
                if (p.Name == "type")
                    continue;
                SetMember(in_Target, p.Name, p.Value, in_Context);
            }
        }

        private const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static FieldInfo FindField(Type in_Type, string in_Name)
        {
            for (Type t = in_Type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(in_Name, MEMBERS | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsInitOnly)
                    return f;
            }
            return null;
        }

        private static void SetMember(object in_Target, string in_Name, JsonElement in_Value, Context in_Context)
        {
            Type type = in_Target.GetType();
            // The key "type" names an object's class, so a field named type is given by the name
            // the inspector shows for it: "Type".
            FieldInfo field = FindField(type, in_Name)
                ?? FindField(type, "m_" + char.ToUpperInvariant(in_Name[0]) + in_Name.Substring(1))
                ?? (in_Name == "Type" ? FindField(type, "type") : null);
            if (field != null)
            {
                field.SetValue(in_Target, ToValue(in_Value, field.FieldType, in_Context, field.GetValue(in_Target)));
                return;
            }
            // Unity's serializer writes only fields. Falling back to a settable property, private
            // ones included, happens only in this stub.
            PropertyInfo property = null;
            for (Type t = type; t != null && property == null; t = t.BaseType)
                property = t.GetProperty(in_Name, MEMBERS | BindingFlags.DeclaredOnly);
            if (property != null && property.CanWrite)
            {
                property.SetValue(in_Target, ToValue(in_Value, property.PropertyType, in_Context));
                return;
            }
            // Unity drops serialized data that has no matching field without an error, but this
            // stub throws.
            throw new ArgumentException("Asset " + (in_Context != null ? in_Context.path : "") + ": " + type.Name + " has no field " + in_Name);
        }

        private static object ToValue(JsonElement in_Value, Type in_Type, Context in_Context, object in_Current = null)
        {
            if (in_Value.ValueKind == JsonValueKind.Null)
                return in_Type.IsValueType ? Activator.CreateInstance(in_Type) : null;
            if (in_Type == typeof(string))
                return in_Value.ValueKind == JsonValueKind.String ? in_Value.GetString() : in_Value.GetRawText();
            if (in_Type == typeof(bool))
                return in_Value.ValueKind == JsonValueKind.Number ? in_Value.GetInt32() != 0 : in_Value.GetBoolean();
            if (in_Type.IsEnum)
            {
                if (in_Value.ValueKind == JsonValueKind.Number)
                    return Enum.ToObject(in_Type, in_Value.GetInt64());
                if (in_Value.ValueKind == JsonValueKind.Array)
                {
                    long flags = 0;
                    foreach (JsonElement e in in_Value.EnumerateArray())
                        flags |= Convert.ToInt64(Enum.Parse(in_Type, e.GetString()));
                    return Enum.ToObject(in_Type, flags);
                }
                return Enum.Parse(in_Type, in_Value.GetString());
            }
            if (in_Type.IsPrimitive || in_Type == typeof(decimal))
                return Convert.ChangeType(in_Value.ValueKind == JsonValueKind.String ? (object)in_Value.GetString() : in_Value.GetDouble(), in_Type, System.Globalization.CultureInfo.InvariantCulture);
            if (in_Type == typeof(LayerMask))
                return ToLayerMask(in_Value);
            if (in_Type == typeof(object))
                return in_Value.ValueKind == JsonValueKind.Number ? (object)in_Value.GetDouble() : in_Value.ValueKind == JsonValueKind.String ? in_Value.GetString() : in_Value.GetRawText();
            if (typeof(Object).IsAssignableFrom(in_Type))
                return ToObject(in_Value, in_Type, in_Context);
            if (in_Type.IsArray)
            {
                Type element = in_Type.GetElementType();
                if (in_Value.ValueKind == JsonValueKind.String && element == typeof(byte))
                    return Convert.FromBase64String(in_Value.GetString());
                JsonElement[] items = in_Value.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; ++i)
                    array.SetValue(ToValue(items[i], element, in_Context), i);
                return array;
            }
            if (in_Type.IsGenericType && in_Type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = in_Type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(in_Type);
                foreach (JsonElement item in in_Value.EnumerateArray())
                    list.Add(ToValue(item, element, in_Context));
                return list;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(in_Type) && in_Value.ValueKind == JsonValueKind.Array)
            {
                Events.UnityEventBase ev = (Events.UnityEventBase)(in_Current ?? Serializer.Create(in_Type));
                foreach (JsonElement call in in_Value.EnumerateArray())
                {
                    Events.PersistentCall pc = new Events.PersistentCall();
                    Fill(pc, call, in_Context);
                    ev.m_PersistentCalls.Add(pc);
                }
                return ev;
            }
            if (in_Type == typeof(AnimationCurve))
                return ToCurve(in_Value);
            if (in_Value.ValueKind == JsonValueKind.Array)
            {
                JsonElement[] items = in_Value.EnumerateArray().ToArray();
                if (in_Type == typeof(Quaternion) && items.Length == 3)
                    return Quaternion.Euler(items[0].GetSingle(), items[1].GetSingle(), items[2].GetSingle());
                object box = Serializer.Create(in_Type);
                FieldInfo[] fields = in_Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsInitOnly).ToArray();
                for (int i = 0; i < items.Length && i < fields.Length; ++i)
                    fields[i].SetValue(box, ToValue(items[i], fields[i].FieldType, in_Context));
                return box;
            }
            object instance = in_Current != null && !in_Type.IsValueType ? in_Current : Serializer.Create(in_Type);
            // A "type" key picks a subclass for any plain class field. Unity's default
            // serialization keeps the declared type unless the field uses SerializeReference.
            if (in_Value.TryGetProperty("type", out JsonElement typeName) && !in_Type.IsValueType)
            {
                Type actual = Serializer.FindType(typeName.GetString());
                if (in_Type.IsAssignableFrom(actual))
                    instance = Serializer.Create(actual);
            }
            Fill(instance, in_Value, in_Context);
            return instance;
        }

        private static LayerMask ToLayerMask(JsonElement in_Value)
        {
            if (in_Value.ValueKind == JsonValueKind.Number)
                return in_Value.GetInt32();
            int mask = 0;
            IEnumerable<string> names = in_Value.ValueKind == JsonValueKind.Array
                ? in_Value.EnumerateArray().Select(e => e.GetString())
                : in_Value.GetString().Split(',').Select(s => s.Trim());
            foreach (string n in names)
            {
                int layer = LayerMask.NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }

        // [[time, value], [time, value, inTangent, outTangent], ...] or {"keys": [...], "preWrapMode": ..., "postWrapMode": ...}
        private static AnimationCurve ToCurve(JsonElement in_Value)
        {
            JsonElement keys = in_Value;
            AnimationCurve curve = new AnimationCurve();
            if (in_Value.ValueKind == JsonValueKind.Object)
            {
                keys = in_Value.GetProperty("keys");
                if (in_Value.TryGetProperty("preWrapMode", out JsonElement pre))
                    curve.preWrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), pre.GetString());
                if (in_Value.TryGetProperty("postWrapMode", out JsonElement post))
                    curve.postWrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), post.GetString());
            }
            List<Keyframe> frames = new List<Keyframe>();
            foreach (JsonElement k in keys.EnumerateArray())
            {
                float[] n = k.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                frames.Add(n.Length >= 4 ? new Keyframe(n[0], n[1], n[2], n[3]) : new Keyframe(n[0], n[1]));
            }
            curve.keys = frames.ToArray();
            return curve;
        }

        private static Object ToObject(JsonElement in_Value, Type in_Type, Context in_Context)
        {
            JsonElement value;
            if (in_Value.ValueKind == JsonValueKind.Object && in_Value.TryGetProperty("asset", out value))
                return Load(value.GetString(), typeof(Component).IsAssignableFrom(in_Type) || in_Type == typeof(GameObject) ? in_Type : typeof(Object))
                    ?? throw new ArgumentException("Asset " + in_Context?.path + ": missing asset " + value.GetString() + " for " + in_Type.Name);
            if (in_Value.ValueKind == JsonValueKind.Object && in_Value.TryGetProperty("ref", out value))
            {
                string path = value.GetString();
                Transform t = path == "" || path == "." ? in_Context.root.m_Transform : in_Context.root.m_Transform.Find(path);
                if (t == null)
                    throw new ArgumentException("Asset " + in_Context.path + ": no child " + path);
                if (in_Value.TryGetProperty("component", out value))
                {
                    Type componentType = Serializer.FindType(value.GetString());
                    return componentType == typeof(GameObject) ? (Object)t.m_GameObject : t.m_GameObject.GetComponent(componentType);
                }
                if (in_Type == typeof(GameObject) || in_Type == typeof(Object))
                    return t.m_GameObject;
                return t.m_GameObject.GetComponent(in_Type);
            }
            if (in_Value.ValueKind == JsonValueKind.Object && in_Value.TryGetProperty("type", out value))
            {
                Type actual = Serializer.FindType(value.GetString());
                Object inline = (Object)Serializer.Create(actual);
                if (in_Value.TryGetProperty("name", out JsonElement n))
                    inline.name = n.GetString();
                Fill(inline, in_Value, in_Context);
                Serializer.ApplyDefaults(inline);
                if (inline is ScriptableObject && !(inline is StateMachineBehaviour))
                    ScriptableObject.Awaken((ScriptableObject)inline);
                return inline;
            }
            if (in_Value.ValueKind == JsonValueKind.String)
            {
                string text = in_Value.GetString();
                if (typeof(Component).IsAssignableFrom(in_Type) || in_Type == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(in_Type))
                    return Load(text, in_Type) ?? throw new ArgumentException("Asset " + in_Context?.path + ": missing asset " + text);
                // The name is never checked against a file here, so a misspelled sprite or sound
                // name still gives a blank object instead of null.
                return Placeholder(in_Type, text);
            }
            throw new ArgumentException("Asset " + in_Context?.path + ": can't read " + in_Value.GetRawText() + " as " + in_Type.Name);
        }

        private static readonly Dictionary<(Type, string), Object> g_Placeholders = new Dictionary<(Type, string), Object>();

        // A blank art asset (sprite, texture, material, mesh, sound, font) that only has its name.
        internal static Object Placeholder(Type in_Type, string in_Name)
        {
            Object obj;
            if (g_Placeholders.TryGetValue((in_Type, in_Name), out obj))
                return obj;
            Type concrete = in_Type;
            if (concrete.IsAbstract || concrete == typeof(Object))
                concrete = typeof(Texture).IsAssignableFrom(in_Type) ? typeof(Texture2D) : throw new ArgumentException("No placeholder for " + in_Type.Name);
            obj = (Object)Serializer.Create(concrete);
            obj.name = in_Name;
            g_Placeholders[(in_Type, in_Name)] = obj;
            return obj;
        }
    }
}
