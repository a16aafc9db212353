// Stand-in for I2 Localization's LocalizationManager (the library can't be had here): looks terms up in the language source Assets/Resources/I2Languages.json in the current language, which it remembers in PlayerPrefs, and tells the Localize components when the language changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        // The language source: its language codes in column order, and each term's translations in that order.
        private static List<string> g_Languages;
        private static Dictionary<string, string[]> g_Terms;
        private static string g_CurrentLanguageCode = "en";

        // The PlayerPrefs key under which the chosen language is remembered between runs.
        private const string PREFS_KEY = "I2 Language";

        public delegate void OnLocalizeCallback();

        // Raised after the language changed, so that the texts on screen follow.
        public static event OnLocalizeCallback OnLocalizeEvent;

        /// <summary>
        /// The code of the language terms are translated into. Setting a code the source doesn't
        /// have keeps the current language. The language set is remembered for the next run.
        /// </summary>
        public static string CurrentLanguageCode
        {
            get
            {
                EnsureLoaded();
                return g_CurrentLanguageCode;
            }
            set
            {
                EnsureLoaded();
                if (value != null && g_Languages.Contains(value))
                {
                    bool changed = value != g_CurrentLanguageCode;
                    g_CurrentLanguageCode = value;
                    UnityEngine.PlayerPrefs.SetString(PREFS_KEY, value);
                    UnityEngine.PlayerPrefs.Save();
                    if (changed && OnLocalizeEvent != null)
                        OnLocalizeEvent();
                }
                else
                    UnityEngine.Debug.LogWarning("LocalizationManager: language '" + value + "' isn't in the language source; keeping '" + g_CurrentLanguageCode + "'");
            }
        }

        /// <summary>
        /// The term's text in the current language, or null when the source has no text for it.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true)
        {
            string translation;
            TryGetTermTranslation(Term, out translation, FixForRTL);
            return translation;
        }

        /// <summary>
        /// Whether the source has a text for the term in the current language; Translation is that
        /// text, or null. rectifyLanguage asks for right-to-left text to be put in display order;
        /// none of the source's languages are written right to left, so it changes nothing.
        /// </summary>
        public static bool TryGetTermTranslation(string Term, out string Translation, bool rectifyLanguage = true)
        {
            Translation = null;
            if (string.IsNullOrEmpty(Term))
                return false;
            EnsureLoaded();
            string[] texts;
            if (!g_Terms.TryGetValue(Term, out texts))
                return false;
            int column = g_Languages.IndexOf(g_CurrentLanguageCode);
            if (column < 0 || column >= texts.Length || string.IsNullOrEmpty(texts[column]))
                return false;
            Translation = texts[column];
            return true;
        }

        private static string SourcePath
        {
            get { return Path.Combine(UnityEngine.Application.dataPath, "Resources", "I2Languages.json"); }
        }

        // Reads the language source once, on first use.
        private static void EnsureLoaded()
        {
            if (g_Terms != null)
                return;
            List<string> languages = new List<string>();
            Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
            string path = SourcePath;
            if (File.Exists(path))
            {
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                    {
                        JsonElement root = doc.RootElement;
                        JsonElement element;
                        if (root.TryGetProperty("languages", out element) && element.ValueKind == JsonValueKind.Array)
                        {
                            foreach (JsonElement code in element.EnumerateArray())
                                languages.Add(code.GetString());
                        }
                        if (root.TryGetProperty("terms", out element) && element.ValueKind == JsonValueKind.Object)
                        {
                            foreach (JsonProperty term in element.EnumerateObject())
                            {
                                List<string> texts = new List<string>();
                                if (term.Value.ValueKind == JsonValueKind.Array)
                                {
                                    foreach (JsonElement text in term.Value.EnumerateArray())
                                        texts.Add(text.ValueKind == JsonValueKind.String ? text.GetString() : null);
                                }
                                terms[term.Name] = texts.ToArray();
                            }
                        }
                    }
                }
                catch (Exception e) when (e is JsonException || e is IOException || e is InvalidOperationException)
                {
                    UnityEngine.Debug.LogError("LocalizationManager: can't read the language source " + path + ": " + e.Message);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("LocalizationManager: no language source at " + path);
            }
            g_Languages = languages;
            g_Terms = terms;
            string remembered = UnityEngine.PlayerPrefs.GetString(PREFS_KEY, "");
            if (languages.Contains(remembered))
                g_CurrentLanguageCode = remembered;
        }
    }
}
