using System;
using System.IO;
using System.Reflection;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;
using Player;
using UnityEngine;
using UnityEngine.UI;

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

        // The start level's tutorial first asks to find the hornets: the map is dragged from their hill onto the hive.
        public static void FindTheHornets(Device in_Device)
        {
            HexGrid grid = Level.Instance().GetHexGrid();
            in_Device.Drag(grid.GetHexTile(new AxialCoords(-1, 2)).name, grid.GetHexTile(BeeHive.Instance().coords).name);
            EngineHost.RunSeconds(1f);
        }

        public static string Task() { return Device.FindUI("PlayerTaskEntry(Clone)/Task").GetComponent<Text>().text; }

        // Plays the start level's tutorial on once its first wave is called: the marked bee onto a meadow, the nectar topped up,
        // the next wave called; runs until the level is won.
        public static void FinishTheTutorial(Device in_Device)
        {
            RunUntil(() => Task() == "Touch and hold the marked bee.", 40f);
            in_Device.Drag("WorkerBee(Clone)/Marker", Level.Instance().GetHexGrid().GetHexTile(new AxialCoords(2, 4)).name, 0.3f);
            RunUntil(() => Task() == "Collect 60 nectar.", 3f);
            Level.Instance().GetResources().AddResources(FieldResource.ResourceType.Nectar, 60f);
            RunUntil(() => Task() == "Start the next wave.", 5f);
            in_Device.Click("StartWave");
            RunUntil(() => Level.Instance().completed, 20f);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(saveFolder, true); }
            catch (IOException) { }
        }
    }
}
