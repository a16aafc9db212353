/*
 * Implements IStorage over Unity PlayerPrefs, writing bools as 1 or 0 ints and saving to disk
 * after every write.
 */
using UnityEngine;

namespace DorneBex.BaF.Persistence
{
	public class PlayerPrefStorage : IStorage
	{
		public void Store(string in_Identifier, bool in_Value)
		{
			// Read back by GetBool, which treats any nonzero int as true.
			PlayerPrefs.SetInt(in_Identifier, in_Value ? 1 : 0);
			PlayerPrefs.Save();
		}

		public void Store(string in_Identifier, int in_Value)
		{
			PlayerPrefs.SetInt(in_Identifier, in_Value);
			PlayerPrefs.Save();
		}

		public void Store(string in_Identifier, float in_Value)
		{
			PlayerPrefs.SetFloat(in_Identifier, in_Value);
			PlayerPrefs.Save();
		}

		public void Store(string in_Identifier, string in_Value)
		{
			PlayerPrefs.SetString(in_Identifier, in_Value);
			PlayerPrefs.Save();
		}

		public bool GetBool(string in_Identifier)
		{
			// A missing key reads as 0 from PlayerPrefs, so GetBool returns false for it.
			return PlayerPrefs.GetInt(in_Identifier) != 0;
		}

		public int GetInt(string in_Identifier)
		{
			// A missing key reads as 0 here, as in GetBool.
			return PlayerPrefs.GetInt(in_Identifier);
		}

		public float GetFloat(string in_Identifier)
		{
			return PlayerPrefs.GetFloat(in_Identifier);
		}
		public string GetString(string in_Identifier)
		{
			return PlayerPrefs.GetString(in_Identifier);
		}
	}
}
