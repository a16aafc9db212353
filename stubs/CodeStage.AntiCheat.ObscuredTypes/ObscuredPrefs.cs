// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (the library can't be had here): values kept through PlayerPrefs under keys of their own; this stand-in hides nothing.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private const string PREFIX = "ObscuredPrefs.";

        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(PREFIX + key, value); }
        public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(PREFIX + key, value); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(PREFIX + key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(PREFIX + key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return PlayerPrefs.GetFloat(PREFIX + key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(PREFIX + key, defaultValue); }
        public static void Save() { PlayerPrefs.Save(); }
    }
}
