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

        // Runs frames until the condition holds; fails past that much game time.
        public static void RunUntil(Func<bool> in_Condition, float in_MaxSeconds)
        {
            for (int frame = 0; !in_Condition(); ++frame)
            {
                Xunit.Assert.True(frame < in_MaxSeconds * 30f, "condition not met within " + in_MaxSeconds + " s");
                EngineHost.RunFrame();
            }
        }

        public static bool IsShown(string in_Name) { return System.Linq.Enumerable.Any(EngineHost.ActiveObjects(), g => g.name == in_Name); }

        public void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(saveFolder, true); }
            catch (IOException) { }
        }
    }
}
