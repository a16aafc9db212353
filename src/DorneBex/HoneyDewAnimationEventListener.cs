/*
 * Provides a public method, OnShowAnimationEnded, whose body performs no action.
 */
using UnityEngine;
namespace DorneBex
{
	public class HoneyDewAnimationEventListener : MonoBehaviour
	{
		public void OnShowAnimationEnded()
		{

		}
	}
}
