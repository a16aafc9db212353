// Stand-in for UnityEngine.SystemInfo (Unity can't run here): this device's id, made once and kept in persistentDataPath, and the machine's model.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string g_DeviceUniqueIdentifier;
        private static string g_DeviceModel;
        private static readonly object g_Lock = new object();

        /// <summary>
        /// An id for this device that stays the same between runs: a new Guid the first time,
        /// kept in persistentDataPath/DeviceUniqueIdentifier.txt.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                lock (g_Lock)
                {
                    if (g_DeviceUniqueIdentifier == null)
                        g_DeviceUniqueIdentifier = LoadOrCreateIdentifier();
                    return g_DeviceUniqueIdentifier;
                }
            }
        }

        /// <summary>
        /// The machine's model as its firmware names it, or else the operating system's description.
        /// </summary>
        public static string deviceModel
        {
            get
            {
                lock (g_Lock)
                {
                    if (g_DeviceModel == null)
                        g_DeviceModel = ReadDeviceModel();
                    return g_DeviceModel;
                }
            }
        }

        private static string LoadOrCreateIdentifier()
        {
            string path = Path.Combine(Application.persistentDataPath, "DeviceUniqueIdentifier.txt");
            try
            {
                if (File.Exists(path))
                {
                    string stored = File.ReadAllText(path).Trim();
                    Guid parsed;
                    if (Guid.TryParseExact(stored, "N", out parsed))
                        return stored;
                }
            }
            catch (IOException e)
            {
                Debug.LogWarning("SystemInfo: can't read " + path + ": " + e.Message);
            }
            string id = Guid.NewGuid().ToString("N");
            try
            {
                File.WriteAllText(path, id);
            }
            catch (IOException e)
            {
                Debug.LogWarning("SystemInfo: can't keep the device id in " + path + ": " + e.Message);
            }
            return id;
        }

        private static string ReadDeviceModel()
        {
            string[] sources = { "/sys/class/dmi/id/product_name", "/sys/firmware/devicetree/base/model" };
            foreach (string source in sources)
            {
                try
                {
                    if (File.Exists(source))
                    {
                        string model = File.ReadAllText(source).Trim('\0', ' ', '\n', '\r', '\t');
                        if (model.Length > 0)
                            return model;
                    }
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                }
            }
            return RuntimeInformation.OSDescription;
        }
    }
}
