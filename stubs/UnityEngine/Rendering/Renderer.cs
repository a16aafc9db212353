// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and SpriteRenderer (Unity can't run here): they keep their materials, bounds and settings; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        // The mesh's bounds in the renderer's local space (center/size); a prefab sets it to give its object a size.
        [SerializeField] private Bounds m_LocalBounds;

        // Materials this renderer copied for itself through `material`.
        private readonly HashSet<Material> m_OwnMaterials = new HashSet<Material>();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials == null || m_Materials.Length == 0)
                    m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        // As in Unity: the first read gives this renderer its own copy of the shared material, named "<name> (Instance)".
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null)
                    return null;
                if (!m_OwnMaterials.Contains(shared))
                {
                    Material copy = new Material(shared);
                    copy.name = shared.name + " (Instance)";
                    m_OwnMaterials.Add(copy);
                    sharedMaterial = copy;
                    shared = copy;
                }
                return shared;
            }
            set { sharedMaterial = value; }
        }

        // The world box: the local bounds moved by the Transform's position and scaled by its lossyScale (rotation is not applied).
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Vector3 size = Vector3.Scale(m_LocalBounds.size, scale);
                size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
                return new Bounds(t.position + Vector3.Scale(m_LocalBounds.center, scale), size);
            }
        }

        internal Bounds LocalBounds
        {
            get { return m_LocalBounds; }
            set { m_LocalBounds = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;
        [SerializeField] private Transform[] m_Bones = new Transform[0];
        [SerializeField] private bool m_UpdateWhenOffscreen;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Transform[] bones
        {
            get { return (Transform[])(m_Bones ?? new Transform[0]).Clone(); }
            set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; }
        }

        public Bounds localBounds
        {
            get { return LocalBounds; }
            set { LocalBounds = value; }
        }

        public bool updateWhenOffscreen
        {
            get { return m_UpdateWhenOffscreen; }
            set { m_UpdateWhenOffscreen = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
