/*
 * Loops menu music by alternating two tracks. Start plays the menu track, and Update polls the
 * stored controller each frame, switching to the other track once it stops playing. PlayMusic
 * records the current track, asks the audio manager to stop music-category sounds, then keeps the
 * new sound's controller for that polling.
 */
using UnityEngine;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.UI
{
	public class MusicStarter : MonoBehaviour
	{
		int m_AudioSourceID;
		AudioSourceController m_AudioSource;
		SoundType m_CurrentSoundType;

		void Start()
		{
			PlayMusic(SoundType.Music_Menu);
		}

		void OnDisable()
		{
		}

		void Update()
		{
			if (m_AudioSource != null && !m_AudioSource.isPlaying)
			{
				if (m_CurrentSoundType == SoundType.Music_Menu)
				{
					PlayMusic(SoundType.Music_Menu_Voice);
				}
				else if (m_CurrentSoundType == SoundType.Music_Menu_Voice)
				{
					PlayMusic(SoundType.Music_Menu);
				}
			}
		}

		void PlayMusic(SoundType in_SoundType)
		{
			m_CurrentSoundType = in_SoundType;

			AudioManager.StopAllSounds(SoundCategory.CategoryType.Music);
			m_AudioSourceID = AudioManager.PlaySound(in_SoundType, false);
			m_AudioSource = AudioManager.GetAudioSourceController(m_AudioSourceID);
		}

		void HandleAudioClipEnded(AudioSourceController in_Controller, SoundData in_SoundData)
		{
		}
	}
}
