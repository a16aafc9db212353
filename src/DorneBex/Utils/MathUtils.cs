/*
 * Small number and rotation helpers shared by the UI labels and the steering behaviours.
 */
using System.Globalization;
using UnityEngine;

namespace DorneBex.Utils
{
    public static class MathUtils
    {
        /// <summary>
        /// Formats in_Number with the current culture's group separator, e.g. 12345 -> "12,345".
        /// </summary>
        public static string GetNumberStringWithSeparators(int in_Number)
        {
            return in_Number.ToString("N0", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The rotation that turns in_From into in_To: FromToRotation(a, b) * a == b.
        /// </summary>
        public static Quaternion FromToRotation(Quaternion in_From, Quaternion in_To)
        {
            return in_To * Quaternion.Inverse(in_From);
        }
    }
}
