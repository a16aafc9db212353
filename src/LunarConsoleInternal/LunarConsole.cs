/*
 * Declares console constants and a console component that holds capacity, trim and gesture
 * settings, while Show and Hide do nothing and the settings flag keeps the console disabled.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
namespace LunarConsoleInternal
{
    public static class Constants
    {
        // version
        public static readonly string Version = "0.0.8b";

        // updater
        public static readonly string UpdateJsonURL = "https://raw.githubusercontent.com/SpaceMadness/lunar-unity-console/master/Builder/updater.json";

        // paths
        public static readonly string PluginName = "LunarConsole";
        public static readonly string PluginDisplayName = "Lunar Mobile Console";
        /// <summary>
        /// Built from PluginName, so renaming the plugin also changes this script path.
        /// </summary>
        public static readonly string PluginScriptPath = "Assets/" + PluginName + "/Scripts/" + PluginName + ".cs";
    }
}

namespace LunarConsole
{
    public class LunarConsole : MonoBehaviour
    {
        /// <summary>
        /// The inspector limits capacity to between 128 and 65536 logs.
        /// </summary>
        [RangeAttribute(128, 1024 * 64)]
        [TooltipAttribute("Logs will be trimmed to the capacity")]
        public int capacity = 1024 * 4;
        
        /// <summary>
        /// The same 128 to 65536 range applies to the trim count.
        /// </summary>
        [RangeAttribute(128, 1024 * 64)]
        [TooltipAttribute("How many logs will be trimmed when console overflows")]
        public int trim = 512;
        
        [TooltipAttribute("More gesture support coming soon")]
        public Gesture gesture = Gesture.None;
        
        public static void Show()
        {
            // nothing to do
        }

        public static void Hide()
        {
            // nothing to do
        }
    }

    public static class LunarConsoleSettings
    {
        /// <summary>
        /// Static readonly, so it stays false for the whole run.
        /// </summary>
        public static readonly bool consoleEnabled = false;
    }
}
