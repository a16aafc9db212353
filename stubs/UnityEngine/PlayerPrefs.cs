// Stand-in for UnityEngine.PlayerPrefs (Unity can't run here): typed key/value preferences kept in memory and written as JSON to persistentDataPath/PlayerPrefs.json on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each key holds one value of one of the three kinds; a Get of another kind answers the default.
        private enum Kind { Int, Float, String }

        private struct Entry
        {
            public Kind kind;
            public int intValue;
            public float floatValue;
            public string stringValue;
        }

        private static Dictionary<string, Entry> g_Entries;
        private static readonly object g_Lock = new object();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new Entry { kind = Kind.Int, intValue = value });
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new Entry { kind = Kind.Float, floatValue = value });
        }

        public static void SetString(string key, string value)
        {
            Set(key, new Entry { kind = Kind.String, stringValue = value ?? "" });
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            Entry entry;
            return TryGet(key, Kind.Int, out entry) ? entry.intValue : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            Entry entry;
            return TryGet(key, Kind.Float, out entry) ? entry.floatValue : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            Entry entry;
            return TryGet(key, Kind.String, out entry) ? entry.stringValue : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (g_Lock)
            {
                return key != null && Entries.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (g_Lock)
            {
                if (key != null)
                    Entries.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (g_Lock)
            {
                Entries.Clear();
            }
        }

        /// <summary>
        /// Writes all preferences to disk.
        /// </summary>
        public static void Save()
        {
            // The file is written only here, while Unity also writes its preferences on its own
            // when the application quits.
            lock (g_Lock)
            {
                Dictionary<string, Entry> entries = Entries;
                using (MemoryStream stream = new MemoryStream())
                {
                    using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    {
                        writer.WriteStartObject();
                        foreach (KeyValuePair<string, Entry> pair in entries)
                        {
                            writer.WritePropertyName(pair.Key);
                            writer.WriteStartObject();
                            switch (pair.Value.kind)
                            {
                                case Kind.Int:
                                    writer.WriteNumber("int", pair.Value.intValue);
                                    break;
                                case Kind.Float:
                                    writer.WriteString("float", pair.Value.floatValue.ToString("R", CultureInfo.InvariantCulture));
                                    break;
                                default:
                                    writer.WriteString("string", pair.Value.stringValue);
                                    break;
                            }
                            writer.WriteEndObject();
                        }
                        writer.WriteEndObject();
                    }
                    string path = FilePath;
                    string temp = path + ".tmp";
                    File.WriteAllBytes(temp, stream.ToArray());
                    File.Move(temp, path, true);
                }
            }
        }

        private static void Set(string key, Entry entry)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            lock (g_Lock)
            {
                Entries[key] = entry;
            }
        }

        private static bool TryGet(string key, Kind kind, out Entry entry)
        {
            lock (g_Lock)
            {
                if (key != null && Entries.TryGetValue(key, out entry) && entry.kind == kind)
                    return true;
            }
            entry = default(Entry);
            return false;
        }

        // The preferences, read from disk on first use.
        private static Dictionary<string, Entry> Entries
        {
            get
            {
                if (g_Entries == null)
                    g_Entries = Load();
                return g_Entries;
            }
        }

        private static Dictionary<string, Entry> Load()
        {
            Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
            string path = FilePath;
            if (!File.Exists(path))
                return entries;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty property in doc.RootElement.EnumerateObject())
                    {
                        JsonElement value;
                        if (property.Value.TryGetProperty("int", out value))
                            entries[property.Name] = new Entry { kind = Kind.Int, intValue = value.GetInt32() };
                        else if (property.Value.TryGetProperty("float", out value))
                            entries[property.Name] = new Entry { kind = Kind.Float, floatValue = float.Parse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture) };
                        else if (property.Value.TryGetProperty("string", out value))
                            entries[property.Name] = new Entry { kind = Kind.String, stringValue = value.GetString() ?? "" };
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is InvalidOperationException || e is FormatException)
            {
                Debug.LogError("PlayerPrefs: can't read " + path + ": " + e.Message);
                entries.Clear();
            }
            return entries;
        }
    }
}
