// Stand-in for Mesh Baker's MB3_MultiMeshBaker and its combiner (the library can't be had here): keeps the set of objects handed to it for combining, hides their own renderers while they are combined, and on Apply builds its result object's mesh from them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    /// <summary>
    /// The combiner's settings and the object that shows the combined result.
    /// </summary>
    [Serializable]
    public class MB3_MultiMeshCombiner
    {
        public bool doNorm = true;
        public bool doTan = true;
        public bool doUV1;

        // Holds an MB2_LightmapOptions value. That enum lies in src, which is built on top of this
        // assembly, so the stand-in can't name it; it takes any enum value instead. Lightmaps
        // aren't combined here, so the value is only kept.
        public Enum lightmapOption;

        /// <summary>
        /// The scene object that shows the combined result; made on first use of the baker.
        /// </summary>
        public GameObject resultSceneObject;
    }

    public class MB3_MultiMeshBaker : MonoBehaviour
    {
        /// <summary>
        /// Called at the end of Apply with the result object.
        /// </summary>
        public delegate void GenerateUV2Delegate(GameObject resultSceneObject);

        public MB3_MultiMeshCombiner meshCombiner = new MB3_MultiMeshCombiner();

        // The objects handed in for combining, in the order they came, with the renderers the
        // baker disabled in each.
        private readonly List<GameObject> m_Objects = new List<GameObject>();
        private readonly Dictionary<GameObject, List<Renderer>> m_DisabledRenderers = new Dictionary<GameObject, List<Renderer>>(ReferenceEqualityComparer.Instance);

        // What the result held after the last Apply.
        private readonly List<GameObject> m_CombinedObjects = new List<GameObject>();

        /// <summary>
        /// Takes the objects in delete out of the set and the objects in add into it (deletes
        /// first, so an object in both is refreshed). With disableRendererInSource the sources'
        /// renderers are hidden while they are in the set and shown again when they leave it.
        /// The change shows in the result on the next Apply.
        /// </summary>
        public bool AddDeleteGameObjects(GameObject[] add, GameObject[] delete, bool disableRendererInSource)
        {
            EnsureResultSceneObject();
            bool ok = true;
            if (delete != null)
            {
                foreach (GameObject go in delete)
                {
                    if (ReferenceEquals(go, null))
                        continue;
                    int index = IndexOf(go);
                    if (index < 0)
                    {
                        Debug.LogWarning("MB3_MultiMeshBaker " + name + ": can't delete " + go.name + ", it isn't in the combined mesh");
                        ok = false;
                        continue;
                    }
                    m_Objects.RemoveAt(index);
                    List<Renderer> disabled;
                    if (m_DisabledRenderers.TryGetValue(go, out disabled))
                    {
                        foreach (Renderer r in disabled)
                        {
                            if (r != null)
                                r.enabled = true;
                        }
                        m_DisabledRenderers.Remove(go);
                    }
                }
            }
            if (add != null)
            {
                foreach (GameObject go in add)
                {
                    if (go == null)
                        continue;
                    if (IndexOf(go) >= 0)
                    {
                        Debug.LogWarning("MB3_MultiMeshBaker " + name + ": " + go.name + " is already in the combined mesh");
                        ok = false;
                        continue;
                    }
                    m_Objects.Add(go);
                    if (disableRendererInSource)
                    {
                        List<Renderer> disabled = new List<Renderer>();
                        foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
                        {
                            if (r.enabled)
                            {
                                r.enabled = false;
                                disabled.Add(r);
                            }
                        }
                        m_DisabledRenderers[go] = disabled;
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Rebuilds the result from the objects now in the set (destroyed ones drop out).
        /// </summary>
        public void Apply(GenerateUV2Delegate uv2GenerationMethod = null)
        {
            EnsureResultSceneObject();
            for (int i = m_Objects.Count - 1; i >= 0; --i)
            {
                if (m_Objects[i] == null)
                {
                    m_DisabledRenderers.Remove(m_Objects[i]);
                    m_Objects.RemoveAt(i);
                }
            }
            m_CombinedObjects.Clear();
            m_CombinedObjects.AddRange(m_Objects);

            // The combined mesh: the sources' meshes one after the other (of their data the
            // stand-in Mesh keeps the vertex colours), drawn with the first source material.
            List<Color> colors = new List<Color>();
            Material material = null;
            foreach (GameObject go in m_CombinedObjects)
            {
                foreach (MeshFilter filter in go.GetComponentsInChildren<MeshFilter>(true))
                {
                    if (filter.sharedMesh != null)
                        colors.AddRange(filter.sharedMesh.colors);
                }
                if (material == null)
                {
                    foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
                    {
                        if (r.sharedMaterial != null)
                        {
                            material = r.sharedMaterial;
                            break;
                        }
                    }
                }
            }
            GameObject result = meshCombiner.resultSceneObject;
            MeshFilter resultFilter = result.GetComponent<MeshFilter>();
            if (resultFilter != null)
            {
                Mesh combined = resultFilter.sharedMesh;
                if (combined == null)
                {
                    combined = new Mesh();
                    combined.name = result.name;
                    resultFilter.sharedMesh = combined;
                }
                combined.colors = colors.ToArray();
            }
            MeshRenderer resultRenderer = result.GetComponent<MeshRenderer>();
            if (resultRenderer != null)
            {
                resultRenderer.sharedMaterial = material;
                resultRenderer.enabled = m_CombinedObjects.Count > 0;
            }
            if (uv2GenerationMethod != null)
                uv2GenerationMethod(meshCombiner.resultSceneObject);
        }

        // By reference: a destroyed object compares equal to any other destroyed one.
        private int IndexOf(GameObject in_Object)
        {
            return m_Objects.FindIndex(o => ReferenceEquals(o, in_Object));
        }

        private void EnsureResultSceneObject()
        {
            if (meshCombiner == null)
                meshCombiner = new MB3_MultiMeshCombiner();
            if (meshCombiner.resultSceneObject == null)
                meshCombiner.resultSceneObject = new GameObject(name + "-mesh", typeof(MeshFilter), typeof(MeshRenderer));
        }
    }
}
