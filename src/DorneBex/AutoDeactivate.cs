/*
 * Deactivate turns off the GameObject this component is attached to.
 */
using UnityEngine;

namespace DorneBex
{
	public class AutoDeactivate: MonoBehaviour
	{
		public void Deactivate()
		{
			this.gameObject.SetActive(false);
		}
		
	}
}
