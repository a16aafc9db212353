/*
 * Marks a GameObject with the ObjectPoolID that static ObjectPool calls route by, and relays the
 * pool's spawn and despawn notifications to subscribed handlers.
 */
namespace DorneBex.Utils.ObjectPooling
{
    using UnityEngine;

    public class PooledObject : MonoBehaviour
    {
        public delegate void DelegateSpawned();
        public delegate void DelegateDespawned();

        [SerializeField]
        private ObjectPoolID m_ObjectPoolID;

        // Events
        public event DelegateSpawned OnSpawned;

        public event DelegateDespawned OnDespawned;

        public void Spawn()
        {
            if (OnSpawned != null)
                OnSpawned();
        }

        public void Despawn()
        {
            // Moved to a fixed spot before OnDespawned fires, so handlers already see the parked
            // position.
            this.transform.position = new Vector3(0.0f, -1.0f, 0.0f);

            if (OnDespawned != null)
                OnDespawned();
        }

        #region Accessors

        public ObjectPoolID objectPoolID { get { return m_ObjectPoolID; } set { m_ObjectPoolID = value; } }

        #endregion
    }
}
