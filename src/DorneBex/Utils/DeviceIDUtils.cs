/*
 * Device identifiers sent with the install callbacks (TVSmilesIntegration, HoneyRunAdController).
 * Both go into URLs as they are, so both are URL-safe.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace DorneBex.Utils
{
    public static class DeviceIDUtils
    {
        /// <summary>
        /// Unity's per-device identifier.
        /// </summary>
        public static string GetUniqueDeviceID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// A stable id derived from the device id and the device model: the lower-case hex SHA-1
        /// of both, so it stays the same on one device and differs when either part differs.
        /// </summary>
        public static string GetSuperUniqueDeviceID()
        {
            string source = SystemInfo.deviceUniqueIdentifier + "|" + SystemInfo.deviceModel;

            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                StringBuilder builder = new StringBuilder(hash.Length * 2);
                for (int iIndex = 0; iIndex < hash.Length; ++iIndex)
                    builder.Append(hash[iIndex].ToString("x2"));
                return builder.ToString();
            }
        }
    }
}
