// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (the library can't be had here): PlayerPrefs whose keys and values are stored scrambled, so they can't be read or edited in the saved file as plain text.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        // Keys and values are XOR-ed with this secret and stored as Base64 strings in PlayerPrefs.
        private const string Secret = "DorneBex.ObscuredPrefs";

        // The kind of each stored value leads its text, so a Get of another kind answers the default.
        private const char IntTag = 'i';
        private const char FloatTag = 'f';
        private const char StringTag = 's';

        public static void SetInt(string key, int value)
        {
            Store(key, IntTag, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Store(key, FloatTag, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Store(key, StringTag, value ?? "");
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string text;
            int value;
            if (Read(key, IntTag, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string text;
            float value;
            if (Read(key, FloatTag, out text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string text;
            return Read(key, StringTag, out text) ? text : defaultValue;
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        private static void Store(string key, char tag, string text)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            PlayerPrefs.SetString(Scramble(key), Scramble(tag + text));
        }

        private static bool Read(string key, char tag, out string text)
        {
            text = null;
            if (key == null)
                return false;
            string stored = PlayerPrefs.GetString(Scramble(key), null);
            if (stored == null)
                return false;
            string plain = Unscramble(stored);
            if (plain == null || plain.Length == 0 || plain[0] != tag)
                return false;
            text = plain.Substring(1);
            return true;
        }

        private static string Scramble(string plain)
        {
            return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(plain)));
        }

        // null when the stored text isn't something Scramble wrote.
        private static string Unscramble(string stored)
        {
            try
            {
                return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored)));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static byte[] Xor(byte[] data)
        {
            byte[] secret = Encoding.UTF8.GetBytes(Secret);
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; ++i)
                result[i] = (byte)(data[i] ^ secret[i % secret.Length]);
            return result;
        }
    }
}
