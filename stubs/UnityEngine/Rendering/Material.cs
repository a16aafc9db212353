// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity can't run here): a material keeps the values set on it by property name, a shader is a name; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // One stored shader property. Colours and vectors share storage as in Unity.
        [Serializable]
        internal class Property
        {
            public string name;
            public PropertyKind kind;
            public Vector4 value;
        }

        internal enum PropertyKind { Float, Vector, TextureOffset }

        [SerializeField] private Shader m_Shader;
        [SerializeField] private List<Property> m_Properties = new List<Property>();

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            if (ReferenceEquals(source, null))
                throw new ArgumentNullException("source");
            name = source.name;
            m_Shader = source.m_Shader;
            foreach (Property p in source.m_Properties)
                m_Properties.Add(new Property { name = p.name, kind = p.kind, value = p.value });
        }

        // For the asset loader's blank placeholders.
        private Material() { }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(string name, float value) { Set(name, PropertyKind.Float, new Vector4(value, 0f, 0f, 0f)); }

        public void SetColor(string name, Color value) { Set(name, PropertyKind.Vector, value); }

        // An unset _Color reads white, the default of Unity's shaders; any other unset colour reads clear.
        public Color GetColor(string name)
        {
            Property p = Find(name, PropertyKind.Vector);
            if (p != null)
                return p.value;
            return name == "_Color" ? Color.white : Color.clear;
        }

        public void SetVector(string name, Vector4 value) { Set(name, PropertyKind.Vector, value); }

        public Vector2 GetTextureOffset(string name)
        {
            Property p = Find(name, PropertyKind.TextureOffset);
            return p != null ? new Vector2(p.value.x, p.value.y) : Vector2.zero;
        }

        private Property Find(string in_Name, PropertyKind in_Kind)
        {
            foreach (Property p in m_Properties)
            {
                if (p.kind == in_Kind && p.name == in_Name)
                    return p;
            }
            return null;
        }

        private void Set(string in_Name, PropertyKind in_Kind, Vector4 in_Value)
        {
            Property p = Find(in_Name, in_Kind);
            if (p == null)
            {
                p = new Property { name = in_Name, kind = in_Kind };
                m_Properties.Add(p);
            }
            p.value = in_Value;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> g_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, Vector4> g_GlobalVectors = new Dictionary<string, Vector4>();

        private Shader() { }

        // Every shader name is found: the stand-in has no shader files to miss.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!g_Shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                g_Shaders[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalColor(string propertyName, Color color) { g_GlobalVectors[propertyName] = color; }
    }
}
