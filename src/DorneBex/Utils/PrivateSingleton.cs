using UnityEngine;

namespace DorneBex.Utils
{
	public class PrivateSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T g_Instance;
		protected static T Instance
		{
			get
			{
				// If there is no instance already, check if one is saved in the scene
				if (g_Instance == null)
				    {
					g_Instance = FindObjectOfType<T>();
				}
				return g_Instance;
			}
		}
	}
}
