/*
 * Passes each string given to AnimationEventReceived on to any OnAnimationEventReceived
 * subscribers, and does nothing when there are none.
 */
using UnityEngine;

namespace DorneBex.BaF.Units 
{
	public class AnimationEventReceiver : MonoBehaviour 
	{
		public delegate void DelegateAnimationEventReceived(string in_String);
		public event DelegateAnimationEventReceived OnAnimationEventReceived;

		public void AnimationEventReceived(string in_String)
		{
			if (OnAnimationEventReceived != null)
				OnAnimationEventReceived(in_String);
		}
	}
}
