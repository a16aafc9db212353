// Stand-in for UnityEngine.SystemInfo (Unity can't run here): this device's id, made once and kept in persistentDataPath, and the machine's model.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // An id for this device that stays the same between runs: a new Guid the first time, kept in persistentDataPath.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "DeviceUniqueIdentifier.txt");
                if (!File.Exists(path))
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path).Trim();
            }
        }

        public static string deviceModel { get { return RuntimeInformation.OSDescription; } }
    }
}
