/*
 * Toggles an infestation effect. Show(true) creates the prefab once at the offset position,
 * parents it to this transform and gives it identity local rotation. Show(false) stops its
 * particle system and destroys it after three seconds. Repeating the current state does nothing.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;

	public class Infection : MonoBehaviour
	{
		[SerializeField]
		private GameObject
			m_InfestPrefab;

		[SerializeField]
		private Vector3
			m_InstanceOffset;

		GameObject
			m_CurrentFXInstance;

		public void Show (bool in_NewState)
		{
			if (in_NewState)
			{
				if (m_CurrentFXInstance == null)
				{
					m_CurrentFXInstance = GameObject.Instantiate (m_InfestPrefab, transform.position + m_InstanceOffset, Quaternion.identity);
					m_CurrentFXInstance.transform.parent = transform;
					m_CurrentFXInstance.transform.localRotation = Quaternion.identity;
				}
			}
			else if (m_CurrentFXInstance != null)
			{
				m_CurrentFXInstance.GetComponentInChildren <ParticleSystem> ().Stop ();
				GameObject.Destroy (m_CurrentFXInstance, 3);
				// Clearing the reference lets a later Show(true) spawn a new instance while the
				// old one is still fading.
				m_CurrentFXInstance = null;
			}
		}
	}
}
