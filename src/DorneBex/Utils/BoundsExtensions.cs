/*
 * Bounds helpers for placing UI over world objects.
 */
using UnityEngine;

namespace DorneBex.Utils
{
    public static class BoundsExtensions
    {
        /// <summary>
        /// The viewport rect covering in_Bounds as seen by in_Camera: min/max of its 8 corners
        /// projected with WorldToViewportPoint.
        /// </summary>
        public static Rect ToViewportSpace(this Bounds in_Bounds, Camera in_Camera)
        {
            Vector3 min = in_Bounds.min;
            Vector3 max = in_Bounds.max;

            float xMin = float.MaxValue;
            float yMin = float.MaxValue;
            float xMax = float.MinValue;
            float yMax = float.MinValue;

            for (int iCorner = 0; iCorner < 8; ++iCorner)
            {
                Vector3 corner = new Vector3((iCorner & 1) == 0 ? min.x : max.x,
                                             (iCorner & 2) == 0 ? min.y : max.y,
                                             (iCorner & 4) == 0 ? min.z : max.z);
                Vector3 viewport = in_Camera.WorldToViewportPoint(corner);
                xMin = Mathf.Min(xMin, viewport.x);
                yMin = Mathf.Min(yMin, viewport.y);
                xMax = Mathf.Max(xMax, viewport.x);
                yMax = Mathf.Max(yMax, viewport.y);
            }

            return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
        }
    }
}
