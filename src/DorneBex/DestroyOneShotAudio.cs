/*
 * Destroys its object when its AudioSource stops; the source must already be playing by the first
 * Update, or the object is removed at once.
 */
using UnityEngine;

namespace DorneBex
{
	public class DestroyOneShotAudio : MonoBehaviour 
	{
		#region Members

		private AudioSource m_AudioSource;

		#endregion


		#region Unity callbacks

		// Called by Unity first frame
		private void Start () 
		{
			m_AudioSource = GetComponent<AudioSource>();
		}
		
		// Called by Unity every frame
		private void Update () 
		{
			if(!m_AudioSource.isPlaying) {
				Destroy(gameObject);
			}
		}

		#endregion
	}
}
