/*
 * Stores and reads single values through ObscuredPrefs as the IStorage implementation. Each Store
 * writes one value under its identifier and saves at once, so nothing depends on a later flush;
 * each Get reads back by the same identifier, using the getter that matches the type it was stored
 * with.
 */
namespace DorneBex.BaF.Persistence
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using UnityEngine;

    public class ObscuredPrefStorage : IStorage
    {
        public void Store(string in_Identifier, bool in_Value)
        {
            // Bools are kept as ints, 1 or 0, and read back through GetInt.
            ObscuredPrefs.SetInt(in_Identifier, in_Value ? 1 : 0);
            ObscuredPrefs.Save();
        }

        public void Store(string in_Identifier, int in_Value)
        {
            ObscuredPrefs.SetInt(in_Identifier, in_Value);
            ObscuredPrefs.Save();
        }

        public void Store(string in_Identifier, float in_Value)
        {
            ObscuredPrefs.SetFloat(in_Identifier, in_Value);
            ObscuredPrefs.Save();
        }

        public void Store(string in_Identifier, string in_Value)
        {
            ObscuredPrefs.SetString(in_Identifier, in_Value);
            ObscuredPrefs.Save();
        }

        public bool GetBool(string in_Identifier)
        {
            // Any nonzero int reads as true, not only 1.
            return ObscuredPrefs.GetInt(in_Identifier) != 0;
        }

        public int GetInt(string in_Identifier)
        {
            return ObscuredPrefs.GetInt(in_Identifier);
        }

        public float GetFloat(string in_Identifier)
        {
            return ObscuredPrefs.GetFloat(in_Identifier);
        }

        public string GetString(string in_Identifier)
        {
            return ObscuredPrefs.GetString(in_Identifier);
        }
    }
}
