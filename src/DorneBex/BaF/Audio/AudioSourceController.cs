/*
 * Wraps one pooled AudioSource, starting sounds with a random clip and pitch and raising
 * OnAudioClipEnded when a sound finishes. A non-looped sound ends when Update sees the source
 * stopped or when Stop is called, while a looped sound raises the event after each clip length
 * from LoopEndCheck. AudioManager listens to this event to start queued sounds.
 */
using UnityEngine;
using System.Collections;

using DorneBex.Utils;

namespace DorneBex.BaF.Audio
{
	public class AudioSourceController : MonoBehaviour 
	{
		public delegate void DelegateAudioClipEnded(AudioSourceController in_Controller, SoundData in_SoundData);

		#region Events

		public event DelegateAudioClipEnded OnAudioClipEnded;

		#endregion

		#region Members

		private SoundData m_CurrentSound = null;
		private AudioSource m_AudioSource;
		private int m_ID;
		private float m_OriginalVolume;
		private static int s_ID = 0;
		#endregion

		#region Unity callbacks
		// Called by Unity when enabled
		private void OnEnable() 
		{
			// Retrieve AudioSource reference
			m_AudioSource	= GetComponent<AudioSource>();
			m_CurrentSound	= null;
			// Ids rise with every enable, so a re-enabled source gets a new id.
			m_ID			= s_ID++;
		}

		private void OnDisable()
		{
		}

		private void Update()
		{
			// m_CurrentSound is cleared first, so the event fires once per ended sound and a sound it starts stays current.
			if (m_CurrentSound != null && !m_AudioSource.isPlaying) {
				SoundData endedSound = m_CurrentSound;
				m_CurrentSound = null;
				// Clip has ended if not looped. Otherwise there is a clean loop handling in LoopEndCheck
				if(!m_AudioSource.loop) {
					if(OnAudioClipEnded != null)
						OnAudioClipEnded(this, endedSound);
				} else {
					StopAllCoroutines();
				}
			}
		}
		#endregion

		#region Public methods

		public void Play(SoundData in_SoundData, bool in_Looped, float in_Pitch = 1.0f)
		{
			// Stopping first fires the end event of a still playing non-looped sound before the
			// new one replaces it.
			Stop ();
			if(in_SoundData.clips.Length > 0) {
				m_AudioSource.clip		= in_SoundData.clips[Random.Range(0, in_SoundData.clips.Length)];
				m_OriginalVolume		= in_SoundData.volume;
				m_AudioSource.volume	= in_SoundData.volume;
				m_AudioSource.Play();
				m_AudioSource.loop		= in_Looped;
				// A pitch other than 1 is used as given; exactly 1 picks a random pitch, for
				// example between 0.9 and 1.1.
				if(in_Pitch != 1.0f){
					m_AudioSource.pitch = in_Pitch;
				} else {
					m_AudioSource.pitch = Random.Range(in_SoundData.minPitch, in_SoundData.maxPitch);
				}
			
				m_CurrentSound			= in_SoundData;

				if(in_Looped) {
					StartCoroutine(LoopEndCheck());
				}

			} else {
				Debug.Log("No AudioClip defined for sound");
			}
		}

		public void Stop()
		{
			// Puts the source back under the manager on every call, whether or not anything was
			// playing.
			transform.parent = AudioManager.instance.transform;

			if (m_AudioSource.isPlaying) {
				m_AudioSource.Stop ();
				if (m_AudioSource.loop) {
					StopAllCoroutines ();
				} else {
					if(OnAudioClipEnded != null)
						OnAudioClipEnded(this, m_CurrentSound);
				}


				m_CurrentSound = null;
			}
		}


		public void SetTemporaryVolume(float in_Volume)
		{
			m_AudioSource.volume = in_Volume;
		}

		public void RestoreOriginalVolume()
		{
			m_AudioSource.volume = m_OriginalVolume;
		}

		#endregion


		#region Coroutines
		
		private IEnumerator LoopEndCheck()
		{
			SoundData soundData = m_CurrentSound;
			AudioClip clip = m_AudioSource.clip;
			while(m_CurrentSound != null){
				// The wait uses the length of the clip that was picked.
				yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(clip.length));
				if(OnAudioClipEnded != null)
					OnAudioClipEnded(this, soundData);
			}
		}
		
		#endregion

		#region Properties

		public SoundType currentSoundType{
			get{
				if (m_CurrentSound != null) {
					return m_CurrentSound.type;
				}

				return SoundType.None;
			}
		}

		public bool isPlaying{
			get{
				return m_AudioSource.isPlaying;
			}
		}

		public AudioSource audioSource{
			get{
				return m_AudioSource;
			}
		}

		public int id{
			get{
				return m_ID;
			}
		}

		#endregion


	}
}
