/*
 * Hands the mesh and skinned mesh renderers below this object that use one chosen material to the
 * MeshBakerManager combiner picked by this object's layer and baker ID. Baking happens at most
 * once per component, either from Awake when automatic baking is enabled or through a direct call
 * to Bake.
 */
using System;
using System.Collections.Generic;
using DorneBex.Utils.ObjectPooling;
using DigitalOpus.MB.Core;
using UnityEngine;

namespace DorneBex.Utils.MeshBaking
{
    public class BakedObject : MonoBehaviour
    {
        [SerializeField]
        private bool m_BakeAutomatically = false;

        [SerializeField]
        private string m_MeshBakerID = string.Empty;
        
        [SerializeField]
        private Material m_SharedMaterial;

        /// <summary>
        /// Set after the first bake so later calls to Bake queue nothing more.
        /// </summary>
        private bool m_MeshBaked = false;
        private PooledObject m_PooledObject;
        
        public string meshBakerID
        {
            get
            {
                return m_MeshBakerID;
            }
        }
        
        /// <summary>
        /// Baking here relies on MeshBakerManager.Instance already being set by the manager's own
        /// Awake.
        /// </summary>
        private void Awake()
        {
            if (m_BakeAutomatically)
            {
                Bake();
            }
        }

        /// <summary>
        /// The PooledObject component is looked up only on the first enable and kept afterwards.
        /// </summary>
        private void OnEnable()
        {
            if (m_PooledObject == null)
            {
                m_PooledObject = GetComponent<PooledObject>();
            }
        }

        private void OnDisable()
        {
            
        }

        /// <summary>
        ///     Adds the renderer of this object to the MeshBaker. 
        /// </summary>
        public void Bake()
        {
            if (!m_MeshBaked)
            {
                GameObject[] gameObjects = GetAllRenderers();
                // The manager queues a bake and an apply request, then processes the two oldest
                // queued requests straight away.
                MeshBakerManager.Instance.Bake(gameObjects, gameObject.layer, m_MeshBakerID);
                m_MeshBaked = true;
            }
        }

        /// <summary>
        ///     Get all children renderers of type T which use the same material as this object.
        /// </summary>
        /// <returns>
        ///     An array of GameObjects with the requested components.
        /// </returns>
        public GameObject[] GetRenderers<T>() where T : Renderer
        {
            List<T> renderers = new List<T>();
            // Passing true includes renderers on inactive children.
            GetComponentsInChildren(true, renderers);
            List<GameObject> gameObjects = new List<GameObject>();
            for (int i = 0; i < renderers.Count; i++)
            {
                // Only renderers whose shared material equals the configured one are kept.
                if (renderers[i].sharedMaterial == m_SharedMaterial)
                {
                    gameObjects.Add(renderers[i].gameObject);
                }
            }
            return gameObjects.ToArray();
        }
        
        public GameObject[] GetAllRenderers()
        {
            GameObject[] gameObjects1 = GetRenderers<MeshRenderer>();
            GameObject[] gameObjects2 = GetRenderers<SkinnedMeshRenderer>();
            // Mesh renderer objects come first, then skinned ones: 3 and 2 give 5 entries, with
            // the skinned ones at indices 3 and 4.
            int length = gameObjects1.Length + gameObjects2.Length;
            GameObject[] gameObjects3 = new GameObject[length];
            gameObjects1.CopyTo(gameObjects3, 0);
            gameObjects2.CopyTo(gameObjects3, gameObjects1.Length);
            return gameObjects3;
        }
    }
}
