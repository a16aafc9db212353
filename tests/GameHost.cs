using System;
using System.IO;
using System.Reflection;
using DorneBex.BaF.Persistence;
using UnityEngine;

namespace Tests
{
    // Each test starts the engine afresh over its own save folder, with the Player's scene set-up.
    public sealed class GameHost : IDisposable
    {
        public readonly string saveFolder;

        public GameHost()
        {
            EngineHost.Reset();
            saveFolder = Path.Combine(Path.GetTempPath(), "bee-hive-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saveFolder);
            EngineHost.persistentDataPath = saveFolder;
            UseStorage(new FileStreamStorage());
        }

        // PersistenceManager keeps its storage in a static field made at first use: point it at this test's folder.
        public static void UseStorage(IStorage in_Storage)
        {
            typeof(PersistenceManager).GetField("m_Storage", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, in_Storage);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(saveFolder, true); }
            catch (IOException) { }
        }
    }
}
