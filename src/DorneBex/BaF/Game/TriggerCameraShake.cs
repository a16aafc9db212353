using UnityEngine;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// Simple Trigger Script for CameraShake
	/// triggers default shake on trigger if given to gameobject in scene
	/// </summary>
	public class TriggerCameraShake : MonoBehaviour
	{
		/// <summary>
		/// The m_ duration.
		/// length in seconds
		/// </summary>
		[SerializeField]
		private float m_Duration = 0.5f;

		/// <summary>
		/// The m_ speed.
		/// Use this for making more or less spasms
		/// </summary>
		[SerializeField]
		private float m_Speed = 5.0f;

		/// <summary>
		/// The m_ magnitude.
		/// use this to controll the distance the camera is from its original position
		/// </summary>
		[SerializeField]
		private float m_Magnitude = 0.05f;

		[SerializeField]
		private bool m_TriggerOnlyIfVisible;

		void OnEnable()
		{
			Vector3 viewportPoint = Camera.main.WorldToViewportPoint(transform.position);

			if (!m_TriggerOnlyIfVisible || (viewportPoint.x > 0.0f && viewportPoint.x < 1.0f && viewportPoint.y > 0.0f && viewportPoint.y < 1.0f && viewportPoint.z > 0.0f)) {
				CameraShake.Shake(m_Duration, m_Speed, m_Magnitude);
			}
		}
	}
}
