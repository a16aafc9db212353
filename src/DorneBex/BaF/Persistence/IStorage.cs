/*
 * Key-value storage: bool, int, float or string values are stored under a string identifier and
 * read back with the getter of the matching type.
 */
using UnityEngine;


namespace DorneBex.BaF.Persistence{
	public interface IStorage{
		void Store(string in_Identifier, bool in_Value); 
		void Store(string in_Identifier, int in_Value);
		void Store(string in_Identifier, float in_Value);
		void Store(string in_Identifier, string in_Value);

		bool GetBool(string in_Identifier);
		int GetInt(string in_Identifier);
		float GetFloat(string in_Identifier);	
		string GetString(string in_Identifier);		
	}
}
