/*
 * Keeps this object across scene loads unless another active GameObject shares its name, in which
 * case this one destroys itself.
 */
using UnityEngine;

namespace DorneBex
{
	public class DontDestroyOnLoad : MonoBehaviour
	{

		void Awake()
		{
			foreach(Object obj in FindObjectsOfType(typeof(GameObject))) { 
				GameObject go = obj as GameObject;
				if (go.name == gameObject.name && go!=gameObject) {
					Destroy(gameObject);
					return;
				}
			}
			DontDestroyOnLoad(gameObject);
		}
	}
}
