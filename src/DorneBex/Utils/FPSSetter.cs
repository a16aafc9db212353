/*
 * Copies inspector-set frame rate and screen sleep timeout into Unity settings once, in Awake.
 */
using UnityEngine;

namespace DorneBex.Utils
{
	public class FPSSetter : MonoBehaviour
	{
		[SerializeField]
		private int m_TargetFPS;

		[SerializeField]
		private int m_SleepTimeout = SleepTimeout.NeverSleep;
		
		private void Awake ()
		{
			Application.targetFrameRate = m_TargetFPS;
			Screen.sleepTimeout = m_SleepTimeout;
		}
	}
}
