/*
 * Holds a linear acceleration, an angular acceleration stored as a rotation, and a color. The
 * constructor sets all three, and the public fields can still be changed afterwards.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class DebugData
    {
        #region Attributes

        public Color color = Color.white;
        public Vector3 linearAcceleration = Vector3.zero;
        public Quaternion angularAcceleration = Quaternion.identity;

        #endregion

        #region Constructor

        public DebugData(Vector3 in_LinearAcceleration, Quaternion in_AngularAcceleration, Color in_DebugColor)
        {
            this.color = in_DebugColor;
            this.linearAcceleration = in_LinearAcceleration;
            this.angularAcceleration = in_AngularAcceleration;
        }

        #endregion
    }
}
