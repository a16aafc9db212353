// Stand-in for Unity's serialization (Unity can't run here): which fields are serialized, deep copies for Instantiate with references inside the clone remapped, and the defaults Unity gives serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        private static readonly Dictionary<Type, FieldInfo[]> g_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> g_Types = new Dictionary<string, Type>();

        internal static Type FindType(string in_Name)
        {
            Type found;
            if (g_Types.TryGetValue(in_Name, out found))
                return found;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
            {
                found = a.GetType(in_Name, false);
                if (found != null)
                    break;
            }
            if (found == null)
            {
                foreach (Assembly a in assemblies)
                {
                    if (a.IsDynamic || a.FullName.StartsWith("System") || a.FullName.StartsWith("Microsoft") || a.FullName.StartsWith("xunit"))
                        continue;
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    found = types.FirstOrDefault(t => t.Name == in_Name || t.FullName == in_Name || t.FullName.Replace('+', '.') == in_Name);
                    if (found != null)
                        break;
                }
            }
            if (found == null)
                throw new ArgumentException("Unknown type " + in_Name);
            g_Types[in_Name] = found;
            return found;
        }

        internal static FieldInfo[] SerializedFields(Type in_Type)
        {
            FieldInfo[] result;
            if (g_Fields.TryGetValue(in_Type, out result))
                return result;
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = in_Type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Backing fields of auto-properties are skipped here even when they carry
                    // [field: SerializeField], which Unity does serialize, so such values are lost
                    // in clones and get no defaults.
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (!IsSerializableType(f.FieldType))
                        continue;
                    fields.Add(f);
                }
            }
            result = fields.ToArray();
            g_Fields[in_Type] = result;
            return result;
        }

        internal static bool IsSerializableType(Type in_Type)
        {
            if (in_Type.IsPrimitive || in_Type.IsEnum || in_Type == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(in_Type))
                return true;
            // Interface and abstract field types are never serialized in this stub; Unity also
            // keeps them when the field has [SerializeReference], which nothing here checks.
            if (typeof(Delegate).IsAssignableFrom(in_Type) || in_Type.IsInterface || in_Type.IsPointer)
                return false;
            if (in_Type.IsArray)
                return in_Type.GetArrayRank() == 1 && IsSerializableType(in_Type.GetElementType());
            if (in_Type.IsGenericType)
                return in_Type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(in_Type.GetGenericArguments()[0]);
            if (in_Type.IsAbstract)
                return false;
            return in_Type.IsSerializable;
        }

        internal static bool IsPlainValue(Type in_Type)
        {
            return in_Type.IsPrimitive || in_Type.IsEnum || in_Type == typeof(string) || in_Type == typeof(decimal);
        }

        // Deep copy of a serialized value; references to objects inside the clone point at their copies.
        internal static object CopyValue(object in_Value, Dictionary<Object, Object> in_Remap, int in_Depth = 0)
        {
            if (in_Value == null)
                return null;
            Type type = in_Value.GetType();
            if (IsPlainValue(type))
                return in_Value;
            Object obj = in_Value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                if (in_Remap != null && in_Remap.TryGetValue(obj, out mapped))
                    return mapped;
                return obj;
            }
            // Unity stops serializing nested data past a depth of 10 levels. Here a value deeper
            // than that is returned as the same reference, so the clone and the original share it.
            if (in_Depth > 10)
                return in_Value;
            if (type.IsArray)
            {
                Array source = (Array)in_Value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; ++i)
                    copy.SetValue(CopyValue(source.GetValue(i), in_Remap, in_Depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)in_Value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in source)
                    copy.Add(CopyValue(item, in_Remap, in_Depth + 1));
                return copy;
            }
            if (!type.IsSerializable || typeof(Delegate).IsAssignableFrom(type))
                return in_Value;
            object result = Create(type);
            CopyFields(in_Value, result, in_Remap, in_Depth + 1);
            return result;
        }

        internal static void CopyFields(object in_Source, object in_Target, Dictionary<Object, Object> in_Remap, int in_Depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(in_Source.GetType()))
                f.SetValue(in_Target, CopyValue(f.GetValue(in_Source), in_Remap, in_Depth));
        }

        internal static object Create(Type in_Type)
        {
            if (in_Type.IsValueType)
                return Activator.CreateInstance(in_Type);
            ConstructorInfo ctor = in_Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(in_Type);
        }

        // Unity never leaves a serialized string, array, list or serializable class null.
        internal static void ApplyDefaults(object in_Target, int in_Depth = 0)
        {
            if (in_Target == null || in_Depth > 7)
                return;
            foreach (FieldInfo f in SerializedFields(in_Target.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(in_Target);
                if (value == null)
                {
                    if (ft == typeof(string))
                        value = "";
                    else if (ft.IsArray)
                        value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType)
                        value = Activator.CreateInstance(ft);
                    else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && !IsRecursive(ft, in_Target.GetType()))
                        value = Create(ft);
                    else
                        continue;
                    f.SetValue(in_Target, value);
                }
                if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || ft == typeof(string))
                {
                    if (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum && ft.IsSerializable && ft.Namespace != "UnityEngine")
                    {
                        ApplyDefaults(value, in_Depth + 1);
                        f.SetValue(in_Target, value);
                    }
                    continue;
                }
                IEnumerable items = value as IEnumerable;
                if (value is IList && !(value is string))
                {
                    IList list = (IList)value;
                    Type element = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    if (typeof(Object).IsAssignableFrom(element) || IsPlainValue(element))
                        continue;
                    for (int i = 0; i < list.Count; ++i)
                    {
                        object item = list[i];
                        if (item == null && !element.IsValueType && !element.IsAbstract)
                            list[i] = item = Create(element);
                        if (item != null && !element.IsValueType)
                            ApplyDefaults(item, in_Depth + 1);
                    }
                }
                else
                {
                    ApplyDefaults(value, in_Depth + 1);
                }
            }
        }

        private static bool IsRecursive(Type in_FieldType, Type in_Owner)
        {
            return in_FieldType == in_Owner || in_FieldType.IsAbstract;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object in_Original, Transform in_Parent, bool in_WorldSpace, Vector3 in_Position, Quaternion in_Rotation, bool in_SetPose)
        {
            if (Object.IsNull(in_Original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = in_Original as GameObject ?? (in_Original is Component ? ((Component)in_Original).m_GameObject : null);
            if (sourceRoot == null)
                return CloneAsset(in_Original);

            Dictionary<Object, Object> remap = new Dictionary<Object, Object>();
            List<GameObject> created = new List<GameObject>();
            GameObject root = CloneTree(sourceRoot, remap, created);
            foreach (KeyValuePair<Object, Object> pair in remap.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    Serializer.CopyFields(pair.Key, pair.Value, remap);
                else if (pair.Key is RectTransform)
                    Serializer.CopyFields(pair.Key, pair.Value, remap);
            }
            root.name = sourceRoot.name + "(Clone)";
            foreach (GameObject go in created)
            {
                go.m_IsAsset = false;
                Engine.Register(go);
            }
            if (in_Parent != null)
            {
                root.m_Transform.m_Parent = in_Parent;
                in_Parent.m_Children.Add(root.m_Transform);
                if (in_WorldSpace && !in_SetPose)
                {
                    root.m_Transform.position = sourceRoot.m_Transform.position;
                    root.m_Transform.rotation = sourceRoot.m_Transform.rotation;
                }
            }
            if (in_SetPose)
            {
                root.m_Transform.position = in_Position;
                root.m_Transform.rotation = in_Rotation;
            }
            Engine.UpdateActivation(root);
            Object result;
            remap.TryGetValue(in_Original, out result);
            return result;
        }

        private static GameObject CloneTree(GameObject in_Source, Dictionary<Object, Object> in_Remap, List<GameObject> in_Created)
        {
            GameObject copy = new GameObject(in_Source.name, true, in_Source.m_Transform is RectTransform);
            in_Created.Add(copy);
            copy.m_ActiveSelf = in_Source.m_ActiveSelf;
            copy.m_Layer = in_Source.m_Layer;
            copy.m_Tag = in_Source.m_Tag;
            copy.isStatic = in_Source.isStatic;
            in_Remap[in_Source] = copy;
            Transform st = in_Source.m_Transform, ct = copy.m_Transform;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            in_Remap[st] = ct;
            foreach (Component c in in_Source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component cc = Engine.CreateComponent(c.GetType());
                copy.AttachComponent(cc);
                in_Remap[c] = cc;
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_GameObject.m_Destroyed)
                    continue;
                GameObject childCopy = CloneTree(child.m_GameObject, in_Remap, in_Created);
                childCopy.m_Transform.m_Parent = ct;
                ct.m_Children.Add(childCopy.m_Transform);
            }
            return copy;
        }

        private static Object CloneAsset(Object in_Original)
        {
            Type type = in_Original.GetType();
            Object copy = (Object)Serializer.Create(type);
            if (in_Original is ScriptableObject)
            {
                Serializer.CopyFields(in_Original, copy, null);
            }
            else
            {
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly)
                            f.SetValue(copy, Serializer.CopyValue(f.GetValue(in_Original), null));
                    }
                }
            }
            copy.name = in_Original.name + "(Clone)";
            if (copy is ScriptableObject)
                ScriptableObject.Awaken((ScriptableObject)copy);
            return copy;
        }
    }
}
