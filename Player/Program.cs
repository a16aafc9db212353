using System;
using System.IO;
using UnityEngine;

namespace Player
{
    // The start: the host's part of the game. It loads the scenes, runs the frames, and is the device (commands on stdin) and the renderer (`screen`).
    public static class Program
    {
        public static int Main(string[] args)
        {
            string saveFolder = null;
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    saveFolder = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: Player [--data DIR]");
                    return 2;
                }
            }
            EngineHost.OnLog += (type, line) => Console.WriteLine(line);
            Device device = new Device(Console.Out);
            EngineHost.OnQuit += () => device.quit = true;
            Scenes.Start(saveFolder);
            EngineHost.RunFrames(2);
            Console.WriteLine("Ready. Commands: " + Device.HELP);
            string line;
            while (!device.quit && (line = Console.ReadLine()) != null)
                device.Execute(line);
            return 0;
        }
    }
}
