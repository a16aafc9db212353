/*
 * Defines a MonoBehaviour component whose Start and Update callbacks hold no code.
 */
using UnityEngine;

namespace DorneBex
{
	public class HealInfectionButton : MonoBehaviour 
	{
		#region Instance functions
		
		void Start() 
		{

		}
		
		void Update () 
		{
		
		}
		#endregion
	}
}
