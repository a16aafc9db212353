/*
 * Each frame copies the world position, replaces only Y, and writes it back.
 */
using UnityEngine;

namespace DorneBex
{
    public class CollisionPlanePosition : MonoBehaviour
    {
        [SerializeField]
        private float m_YCoordinate;

        private void Update()
        {
            // Vector3 is a struct, so this copy only takes effect through the assignment below.
            Vector3 inputVec = transform.position;
            inputVec.y = m_YCoordinate;
            transform.position = inputVec;
        }
    }
}
