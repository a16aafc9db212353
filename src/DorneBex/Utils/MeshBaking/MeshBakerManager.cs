using DorneBex.Utils.ObjectPooling;
using DigitalOpus.MB.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.Utils.MeshBaking
{
    [Serializable]
    public class MeshBakerConfig
    {
        public LayerMask layerMasks;
        public MB3_MultiMeshBaker meshBaker;

        private bool m_NeedsUpdate = false;

        public bool needsUpdate
        {
            get
            {
                return m_NeedsUpdate;
            }
            set
            {
                m_NeedsUpdate = value;
            }
        }
    }

    /// <summary>
    ///     This manager enables us to reduce draw calls by combining different meshes into one. 
    /// </summary>
    public class MeshBakerManager : MonoBehaviour
    {
        #region Properties

        /// <summary>
        ///     This is a singleton, only one instance should exists.
        /// </summary>
        private static MeshBakerManager g_Instance = null;
        public static MeshBakerManager Instance
        {
            get
            {
                return g_Instance;
            }
        }

        #endregion
        #region Member Variables

        [SerializeField]
        private MeshBakerConfig[] m_ConfigBlueprints;
        private bool m_NeedUpdate = false;
        private Dictionary<int, Dictionary<string, MB3_MultiMeshBaker>> m_MeshBakers = new Dictionary<int, Dictionary<string, MB3_MultiMeshBaker>>();
        private List<MB3_MultiMeshBaker> m_MeshBakersToUpdate = new List<MB3_MultiMeshBaker>();
        private Queue<MeshBakerRequest> m_Requests = new Queue<MeshBakerRequest>();

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            if (g_Instance != null)
            {
                return;
            }
            g_Instance = this;
            for (int i = 0; i < m_ConfigBlueprints.Length; i++)
            {
                m_MeshBakers.Add((int)m_ConfigBlueprints[i].layerMasks, new Dictionary<string, MB3_MultiMeshBaker>());
                m_ConfigBlueprints[i].meshBaker.meshCombiner.doTan = false;
                m_ConfigBlueprints[i].meshBaker.meshCombiner.doNorm = false;
                m_ConfigBlueprints[i].meshBaker.meshCombiner.lightmapOption = MB2_LightmapOptions.ignore_UV2;
                m_ConfigBlueprints[i].meshBaker.meshCombiner.doUV1 = false;
            }
        }

        private void LateUpdate()
        {
            if (m_Requests.Count > 0)
            {
                HandleRequest();
            }
        }

        #endregion
        #region Public functions

        public GameObject GetBakedMeshObject(int in_Layer, string in_ID)
        {
            MB3_MultiMeshBaker meshBaker = GetMeshBaker(in_Layer, in_ID);
            return meshBaker != null ? meshBaker.meshCombiner.resultSceneObject : null;
        }

        /// <summary>
        ///     Meshbakes a renderer object.
        /// </summary>
        /// <param name="in_GameObject">
        ///     The object containing the renderer.
        /// </param>
        /// <param name="in_ID">
        ///     The id of the mesh baker to which the renderer is added.
        /// </param>
        /// <returns>
        ///     The meshbaker object.
        /// </returns>
        public GameObject Bake(GameObject in_GameObject, int in_Layer, string in_ID)
        {
            return Bake(new GameObject[] { in_GameObject }, in_Layer, in_ID);
        }

        /// <summary>
        ///     Meshbakes multiple objects
        /// </summary>
        /// <param name="in_GameObjects">
        ///     An array of gameobjects containing the renderers.
        /// </param>
        /// <param name="in_ID">
        ///     The id of the mesh baker to which the renderer is added.
        /// </param>
        /// <returns>
        ///     The meshbaker object.
        /// </returns>
        public GameObject Bake(GameObject[] in_GameObjects, int in_Layer, string in_ID)
        {
            // combine meshes
            AddMeshBakerRequest(MeshBakerRequest.RequestType.Bake, in_GameObjects, in_Layer, in_ID);
            AddApplyRequest(GetMeshBaker(in_Layer, in_ID));
            HandleRequest();
            HandleRequest();
            return GetBakedMeshObject(in_Layer, in_ID);
        }

        /// <summary>
        ///     Deletes the provided object from the mesh baker.
        /// </summary>
        /// <param name="in_GameObject">
        ///     The objects.
        /// </param>
        /// <param name="in_ID">
        ///     The id of the mesh baker to which the renderer is added.
        /// </param>
        public void Delete(GameObject in_GameObject, int in_Layer, string in_ID)
        {
            Delete(new GameObject[] { in_GameObject }, in_Layer, in_ID);
        }

        /// <summary>
        ///     Deletes the provided objects from the mesh baker.
        /// </summary>
        /// <param name="in_GameObjects">
        ///     An array of GameObjects to delete.
        /// </param>
        /// <param name="in_ID">
        ///     The id of the mesh baker to delete the gameobjects from.
        /// </param>
        public void Delete(GameObject[] in_GameObjects, int in_Layer, string in_ID)
        {
            AddMeshBakerRequest(MeshBakerRequest.RequestType.Delete, in_GameObjects, in_Layer, in_ID);
            AddApplyRequest(GetMeshBaker(in_Layer, in_ID));
            HandleRequest();
            HandleRequest();
        }

        /// <summary>
        ///     Updates the mesh baker by adding the provided meshes first to the bake queue and then to the update queue.
        ///     Important: Only use this function if you have changed the renderer in the gameobjects after you have called bake.
        /// </summary>
        /// <param name="in_GameObject">
        ///     The objects.
        /// </param>
        /// <param name="in_ID">
        ///     The id of the mesh baker.
        /// </param>
        public void UpdateMeshBaker(GameObject in_GameObject, int in_Layer, string in_ID)
        {
            UpdateMeshBaker(new GameObject[] { in_GameObject }, in_Layer, in_ID);
        }

        /// <summary>
        ///     Updates the mesh baker by adding the provided meshes first to the bake queue and then to the update queue.
        /// </summary>
        /// <param name="in_GameObjects">
        ///     The objects.
        /// </param>
        /// <param name="in_ID">
        ///     The id of the mesh baker.
        /// </param>
        public void UpdateMeshBaker(GameObject[] in_GameObjects, int in_Layer, string in_ID)
        {
            AddMeshBakerRequest(MeshBakerRequest.RequestType.Update, in_GameObjects, in_Layer, in_ID);
            AddApplyRequest(GetMeshBaker(in_Layer, in_ID));
            HandleRequest();
            HandleRequest();
        }

        #endregion
        #region Private functions

        /// <summary>
        ///     Adds the provided meshes to the list of objects to combine.
        /// </summary>
        /// <param name="in_GameObjects">
        ///     The objects whose renderer to add. Can be either MeshRenderer or SkinnedMeshRenderer which are children of the gameobjects.
        /// </param>
        /// <param name="in_ID">
        ///     The ID of the mesh baker to which the objects are added.
        /// </param>
        private void Bake_(GameObject[] in_GameObjects, int in_Layer, string in_ID)
        {
            // get mesh baker which should be used for this particular ID
            MB3_MultiMeshBaker meshBaker = GetMeshBaker(in_Layer, in_ID);
            // queue up all meshes which should be added
            if ( meshBaker != null )
            {
                meshBaker.AddDeleteGameObjects(in_GameObjects, null, true);
                if (meshBaker.meshCombiner.resultSceneObject.transform.parent == null)
                {
                    // set the combined mesh as child
                    meshBaker.meshCombiner.resultSceneObject.transform.SetParent(meshBaker.transform);
                    SkinnedMeshRenderer skinnedMeshRenderer = meshBaker.meshCombiner.resultSceneObject.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (skinnedMeshRenderer != null)
                    {
                        skinnedMeshRenderer.updateWhenOffscreen = true;
                    }
                }
            }
        }
     
        /// <summary>
        ///     Deletes the renderer of the objects.
        /// </summary>
        /// <param name="in_GameObjects">
        ///     The objects.
        /// </param>
        /// <param name="in_ID">
        ///     The id of the mesh baker.
        /// </param>
        private void Delete_(GameObject[] in_GameObjects, int in_Layer, string in_ID)
        {
            // get mesh baker which should be used for this particular ID
            MB3_MultiMeshBaker meshBaker = GetMeshBaker(in_Layer, in_ID);
            // queue up all meshes which should be removed
            if (meshBaker != null)
            {
                meshBaker.AddDeleteGameObjects(null, in_GameObjects, true);
            }
        }

        /// <summary>
        ///     Updates the mesh baker.
        /// </summary>
        /// <param name="in_GameObjects">
        ///     The renderers to update.
        /// </param>
        /// <param name="in_ID">
        ///     The id of the mesh baker.
        /// </param>
        private void UpdateMeshBaker_(GameObject[] in_GameObjects, int in_Layer, string in_ID)
        {
            // get mesh baker which should be used for this particular ID
            MB3_MultiMeshBaker meshBaker = GetMeshBaker(in_Layer, in_ID);
            // queue up all meshes which should be updated
            if (meshBaker != null)
            {
                meshBaker.AddDeleteGameObjects(in_GameObjects, in_GameObjects, true);
            }
        }

        private void Apply_(MB3_MultiMeshBaker in_MeshBaker)
        {
            GameObject resultSceneObject = in_MeshBaker.meshCombiner.resultSceneObject;
            in_MeshBaker.Apply(null);

            if (resultSceneObject.GetComponentInChildren<SkinnedMeshRenderer>() != null)
            {
                Bounds bounds = in_MeshBaker.meshCombiner.resultSceneObject.GetComponentInChildren<SkinnedMeshRenderer>().localBounds;
                bounds.SetMinMax(new Vector3(0, -10, -50), new Vector3(50, 10, 0));
                in_MeshBaker.meshCombiner.resultSceneObject.GetComponentInChildren<SkinnedMeshRenderer>().localBounds = bounds;
            }
        }

        private MB3_MultiMeshBaker GetMeshBaker(int in_Layer, string in_ID)
        {
            MeshBakerConfig config = GetBlueprintForLayer(in_Layer);
            return config != null && m_MeshBakers.ContainsKey((int)config.layerMasks) ? (m_MeshBakers[(int)config.layerMasks].ContainsKey(in_ID) ? m_MeshBakers[(int)config.layerMasks][in_ID] : CreateMeshBaker(config, in_ID)) : null;
        }

        private MB3_MultiMeshBaker CreateMeshBaker(MeshBakerConfig in_Config, string in_ID)
        {
            if (in_Config != null && !m_MeshBakers[(int)in_Config.layerMasks].ContainsKey(in_ID))
            {
                MB3_MultiMeshBaker meshBaker = Instantiate(in_Config.meshBaker);
                meshBaker.transform.SetParent(transform);
                if (!string.IsNullOrEmpty(in_ID))
                {
                    meshBaker.gameObject.name = "MeshBaker_" + in_ID;
                }
                m_MeshBakers[(int)in_Config.layerMasks].Add(in_ID, meshBaker);
                // return mesh baker
                return meshBaker;
            }
            else
            {
                Debug.LogError("Meshbaker with id " + in_ID + " already exists!");
            }
            return null;
        }

        private MeshBakerConfig GetBlueprintForLayer(int in_Layer)
        {
            for (int i = 0; i < m_ConfigBlueprints.Length; i++)
            {
                int layerMask = (int)m_ConfigBlueprints[i].layerMasks; 
                if ( (layerMask | (1 << in_Layer)) == layerMask )
                {
                    return m_ConfigBlueprints[i];
                }
            }
            return null;
        }

        private void AddApplyRequest(MB3_MultiMeshBaker in_MeshBaker)
        {
            MeshBakerRequest request = new MeshBakerRequest();
            request.type = MeshBakerRequest.RequestType.Apply;
            request.meshBaker = in_MeshBaker;
            AddMeshBakerRequest(request);
        }

        private void AddMeshBakerRequest(MeshBakerRequest.RequestType in_RequestType, GameObject[] in_GameObjects, int in_Layer, string in_ID)
        {
            MeshBakerRequest request = new MeshBakerRequest();
            request.type = in_RequestType;
            request.gameObjects = in_GameObjects;
            request.layer = in_Layer;
            request.id = in_ID;
            AddMeshBakerRequest(request);
        }

        private void AddMeshBakerRequest(MeshBakerRequest in_Request)
        {
            if (in_Request != null)
            {
                m_Requests.Enqueue(in_Request);
            }
        }

        private void HandleRequest()
        {
            try
            {
                MeshBakerRequest request = m_Requests.Dequeue();
                if (request != null)
                {
                    switch (request.type)
                    {
                        case MeshBakerRequest.RequestType.Bake:
                            Bake_(request.gameObjects, request.layer, request.id);
                            break;
                        case MeshBakerRequest.RequestType.Delete:
                            Delete_(request.gameObjects, request.layer, request.id);
                            break;
                        case MeshBakerRequest.RequestType.Update:
                            UpdateMeshBaker_(request.gameObjects, request.layer, request.id);
                            break;
                        case MeshBakerRequest.RequestType.Apply:
                            Apply_(request.meshBaker);
                            break;
                    }
                }
            } catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        #endregion
    }

    [Serializable]
    public class MeshBakerRequest
    {
        public enum RequestType
        {
            Bake,
            Delete,
            Update,
            Apply
        };

        public RequestType type;
        public GameObject[] gameObjects;
        public MB3_MultiMeshBaker meshBaker;
        public int layer;
        public string id = string.Empty;
    }
}
