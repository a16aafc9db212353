/*
 * Moves the shadow each frame by its stored direction and speed, and raises an event carrying
 * itself when its trigger exits a "CloudVisibility" collider.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DorneBex
{
    public class CloudShadow : MonoBehaviour
    {
        public delegate void DelegateLeftVisibleVolume(CloudShadow in_Cloud);
        public event DelegateLeftVisibleVolume OnLeftVisibleVolume;

        [SerializeField]
        private float m_MinSize = 5;

        [SerializeField]
        private float m_MaxSize = 10;

        [SerializeField]
        private float m_MinSpeed = 1;

        [SerializeField]
        private float m_MaxSpeed = 2;

        private float m_Speed;
        private Vector3 m_Direction;

        /// <summary>
        /// The implicit Vector3-to-Vector2 conversion keeps x and y and drops z.
        /// </summary>
        public Vector2 direction
        {
            get { return m_Direction; }
        }

        void Update ()
        {
            // Multiplying by Time.deltaTime makes the speed a rate per second, not per frame.
            transform.position += m_Direction * m_Speed * Time.deltaTime;
        }

        void OnTriggerExit (Collider in_Collider)
        {
            if (in_Collider.gameObject.layer != LayerMask.NameToLayer("CloudVisibility"))
                return;

            // The null check skips raising the event when nobody has subscribed.
            if (OnLeftVisibleVolume != null)
                OnLeftVisibleVolume(this);
        }

        public void Initialise(Vector3 in_Direction)
        {
        }
    }
}
