/*
 * Each frame sets a fixed tilt of m_Angle degrees about the world left axis, independent of how
 * the parent is turned.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class UnitShift : MonoBehaviour
    {
        #region Attributes

        [SerializeField]
        private float m_Angle = 0f;

        #endregion

        #region Unity callbacks

        void Update()
        {
            // Clearing the rotation first keeps the tilt from adding up frame after frame.
            this.transform.localRotation = Quaternion.identity;

			// Converts world left into local space, because Rotate turns about a local axis by
			// default.
			Vector3 rotateDirection = this.transform.worldToLocalMatrix.MultiplyVector( Vector3.left );

			this.transform.Rotate( rotateDirection, m_Angle);
        }

        #endregion
    }
}
