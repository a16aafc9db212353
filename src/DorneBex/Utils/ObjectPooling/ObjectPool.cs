/*
 * Reuses GameObject instances instead of creating and destroying them. Each ObjectPool component
 * registers itself under its ObjectPoolID in a static table. The static Spawn, Despawn and
 * Populate find the pool through the ObjectPoolID on the object's PooledObject component, and fall
 * back to plain Instantiate or Destroy when no pool matches. For each prefab, a pool keeps a stack
 * of idle, deactivated instances and remembers which prefab each handed-out instance came from, so
 * Despawn_ can push it back on the right stack. Prefabs listed in the inspector are pre-filled in
 * Awake.
 */
namespace DorneBex.Utils.ObjectPooling
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ObjectPool : MonoBehaviour
    {
        /// <summary>
        /// One inspector entry: a prefab carrying PooledObject, and how many instances Awake
        /// creates for it up front.
        /// </summary>
        [System.Serializable]
        public class PoolConfig
        {
            public PooledObject pooledObjectPrefab;
            public int initialObjectCount;
        }

        [SerializeField]
        private ObjectPoolID m_ID;
        [SerializeField]
        private PoolConfig[] m_PooledPrefabs;
        /// <summary>
        /// Idle instances per prefab. A key being present, even with an empty stack, is what makes
        /// Spawn_ serve that prefab from the pool.
        /// </summary>
        private Dictionary<GameObject, Stack<GameObject>> m_Pool = new Dictionary<GameObject, Stack<GameObject>>();
        /// <summary>
        /// Maps each handed-out instance to its source prefab; Despawn_ uses it to find the stack
        /// to return to.
        /// </summary>
        private Dictionary<GameObject, GameObject> m_SpawnedObjects = new Dictionary<GameObject, GameObject>();


        // Singleton stuff
        public static ObjectPool Instance(ObjectPoolID in_ID)
        {
            // Returns null after logging when nothing is registered under in_ID, for example
            // before that pool's Awake has run or after it was destroyed.
            if (g_Instances.ContainsKey(in_ID))
                return g_Instances[in_ID];

            Debug.LogError("ObjectPool with name '" + in_ID + "' doesn't exist.");
            return null;
        }

        private static ObjectPool g_instance = null;

        private static Dictionary<ObjectPoolID, ObjectPool> g_Instances = new Dictionary<ObjectPoolID, ObjectPool>();

        /// <summary>
        /// A pool with ID None, or with an ID already taken, is neither filled nor registered, so
        /// the first pool to wake with a given ID serves it.
        /// </summary>
        private void Awake()
        {
            if (m_ID != ObjectPoolID.None && !g_Instances.ContainsKey(m_ID))
            {
                this.InitialiseObjectPools();
                g_Instances.Add(m_ID, this);
            }
            else
            {
                Debug.LogError("ObjectPool with name '" + m_ID + "' already exists.");
            }
        }

        /// <summary>
        /// Once the entry is removed, static calls for this ID fall back to Instantiate and
        /// Destroy.
        /// </summary>
        private void OnDestroy()
        {
            if (m_ID != ObjectPoolID.None && g_Instances.ContainsKey(m_ID))
            {
                g_Instances.Remove(m_ID);
            }
        }

        #region Static

        /// <summary>
        /// Routing reads the prefab's own PooledObject ID, which CreateAndAddPrefabInstance writes
        /// onto the prefab when a pool populates it. Without a matching pool, the object is
        /// instantiated and tracked by no pool.
        /// </summary>
        public static GameObject Spawn(GameObject in_Prefab, Transform in_Parent = null, Vector3 in_Position = default(Vector3), Quaternion in_Orientation = default(Quaternion))
        {
            var pooledObject = in_Prefab.GetComponent<PooledObject>();

            if (pooledObject != null && g_Instances.ContainsKey(pooledObject.objectPoolID))
            {
                return g_Instances[pooledObject.objectPoolID].Spawn_(in_Prefab, in_Parent, in_Position, in_Orientation);
            }

            var spawned = Instantiate(in_Prefab, in_Position, in_Orientation);
            spawned.transform.SetParent(in_Parent);
            return spawned;
        }

        public static T Spawn<T>(T in_Prefab, Transform in_Parent = null, Vector3 in_Position = default(Vector3), Quaternion in_Orientation = default(Quaternion)) where T : Component
        {
            return Spawn(in_Prefab.gameObject, in_Parent, in_Position, in_Orientation).GetComponent<T>();
        }

        /// <summary>
        /// Routing reads the instance's own PooledObject ID, which the pool set when it created the
        /// instance.
        /// </summary>
        public static void Despawn(GameObject in_GameObject)
        {
            var pooledObject = in_GameObject.GetComponent<PooledObject>();

            if (pooledObject != null && g_Instances.ContainsKey(pooledObject.objectPoolID))
                g_Instances[pooledObject.objectPoolID].Despawn_(in_GameObject);
            else
                Destroy(in_GameObject);

            in_GameObject = null;
        }

        /// <summary>
        /// Does nothing when the prefab has no PooledObject or when no pool matches its ID.
        /// </summary>
        public static void Populate(GameObject in_Prefab, int in_Amount, List<GameObject> out_Result = null)
        {
            var pooledObject = in_Prefab.GetComponent<PooledObject>();

            if (pooledObject != null && g_Instances.ContainsKey(pooledObject.objectPoolID))
                g_Instances[pooledObject.objectPoolID].Populate_(in_Prefab, in_Amount, out_Result);
        }

        #endregion

        #region Non-Static

        /// <summary>
        /// Pooled path: take an idle instance, or create one when the stack is empty. Then place
        /// it, activate it, record it as handed out, and finally call PooledObject.Spawn, so
        /// OnSpawned handlers see the final position and active state. A prefab without a stack is
        /// instantiated and not tracked.
        /// </summary>
        public GameObject Spawn_(GameObject in_Prefab, Transform in_Parent, Vector3 in_Position, Quaternion in_Orientation)
        {
            if (in_Prefab == null)
            {
                Debug.LogError("ObjectPool.Spawn: prefab == null");
                return null;
            }

            Stack<GameObject> pool = null;

            if (m_Pool.TryGetValue(in_Prefab, out pool) && pool != null)
            {
                bool wasAlreadyActive = true;

                // A fresh instance is created still active and is pushed only to be popped right
                // away, so setting wasAlreadyActive to false skips the SetActive call for it.
                if (pool.Count == 0)
                {
                    wasAlreadyActive = false;
                    CreateAndAddPrefabInstance(in_Prefab, pool, true);
                }

                var instance = pool.Pop();
                // With worldPositionStays false, the world position and rotation are then set
                // directly, so the spawn point is in world space whatever the parent.
                instance.transform.SetParent(in_Parent, false);
                instance.transform.position = in_Position;
                instance.transform.rotation = in_Orientation;

                if (wasAlreadyActive)
                    ActivateObject(instance);

                m_SpawnedObjects.Add(instance, in_Prefab);
                instance.GetComponent<PooledObject>().Spawn();
                return instance;
            }

            var spawned = Instantiate(in_Prefab, in_Position, in_Orientation);
            spawned.transform.SetParent(in_Parent);
            return spawned;
        }

        public T Spawn_<T>(T in_Prefab, Transform in_Parent, Vector3 in_Position, Quaternion in_Orientation) where T : Component
        {
            return Spawn_(in_Prefab.gameObject, in_Parent, in_Position, in_Orientation).GetComponent<T>();
        }

        /// <summary>
        /// A tracked instance is deactivated, returned to its prefab's stack and notified through
        /// PooledObject.Despawn while already inactive; it keeps its current parent. An untracked
        /// object is destroyed only if it is active and not a direct child of this pool, so a
        /// repeated call on an instance already returned does not destroy it. A tracked entry whose
        /// prefab is null is left as it is.
        /// </summary>
        public void Despawn_(GameObject in_GameObject)
        {
            if (in_GameObject != null)
            {
                GameObject prefab = null;

                if (m_SpawnedObjects.TryGetValue(in_GameObject, out prefab))
                {
                    if (prefab != null)
                    {
                        DeactivateObject(in_GameObject);
                        m_SpawnedObjects.Remove(in_GameObject);
                        m_Pool[prefab].Push(in_GameObject);
                        in_GameObject.GetComponent<PooledObject>().Despawn();
                    }
                }
                else if (in_GameObject.transform.parent != this.transform && in_GameObject.activeSelf)
                {
                    Destroy(in_GameObject);
                }
            }
        }

        /// <summary>
        /// Registers the prefab's stack if needed, then creates in_Amount idle, deactivated
        /// instances. A zero or negative amount creates none but still registers the prefab, so
        /// Spawn_ pools it and creates instances on demand. New instances are also appended to
        /// out_Result when it is given.
        /// </summary>
        public void Populate_(GameObject in_Prefab, int in_Amount, List<GameObject> out_Result = null)
        {
            Stack<GameObject> pool = null;
            if (!m_Pool.ContainsKey(in_Prefab))
            {
                pool = new Stack<GameObject>();
                m_Pool.Add(in_Prefab, pool);
            }
            else
            {
                pool = m_Pool[in_Prefab];
            }

            if (pool != null)
            {
                for (int iIndex = 0; iIndex < in_Amount; ++iIndex)
                {
                    var instance = CreateAndAddPrefabInstance(in_Prefab, pool);
                    if (out_Result != null)
                        out_Result.Add(instance);
                }
            }
        }


        #endregion

        #region Privates

        /// <summary>
        /// Runs from Awake before the pool is registered; entries without a prefab are skipped.
        /// </summary>
        private void InitialiseObjectPools()
        {
            for (int iIndex = 0; iIndex < m_PooledPrefabs.Length; ++iIndex)
            {
                if (m_PooledPrefabs[iIndex].pooledObjectPrefab != null)
                    Populate_(m_PooledPrefabs[iIndex].pooledObjectPrefab.gameObject, m_PooledPrefabs[iIndex].initialObjectCount);
            }
        }

        /// <summary>
        /// The prefab must carry a PooledObject component. The new instance and the prefab are both
        /// tagged with this pool's ID so that static Spawn and Despawn route them here. The
        /// instance is pushed, deactivated unless in_KeepActive is set, and parented under the
        /// pool.
        /// </summary>
        private GameObject CreateAndAddPrefabInstance(GameObject in_Prefab, Stack<GameObject> in_Pool, bool in_KeepActive = false)
        {
            var instance = UnityEngine.Object.Instantiate(in_Prefab);
            instance.GetComponent<PooledObject>().objectPoolID = m_ID;
            in_Prefab.GetComponent<PooledObject>().objectPoolID = m_ID;
            in_Pool.Push(instance);

            if (!in_KeepActive)
                DeactivateObject(instance);

            instance.transform.SetParent(this.transform);
            return instance;
        }

        private void ActivateObject(GameObject in_GameObject)
        {
            in_GameObject.SetActive(true);
        }

        private void DeactivateObject(GameObject in_GameObject)
        {
            in_GameObject.SetActive(false);
        }

        #endregion
    }
}
