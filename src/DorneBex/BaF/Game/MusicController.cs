/*
 * Switches level music between idle and wave attack tracks and, during a wave, steps through tiers
 * of attack music according to the summed maximum health of the hostile units present. Level wave
 * events reset the state and choose idle or attack music. Unit registration events adjust the
 * running health total and then run the tier check. Queued tracks reuse the audio source id
 * returned by the latest PlaySound call.
 */
using UnityEngine;
using System;
using DorneBex.Utils;
using DorneBex.BaF.Units;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.Game
{
	public class MusicController : MonoBehaviour 
	{
		#region Private Members
		[SerializeField]
		private SoundType m_IdleMusic;

		[SerializeField]
		private SoundType m_IdleMusicAfterWave;

		[SerializeField]
		private AttackMusicData[] m_AttackMusic;

		/// <summary>
		/// Index of the attack tier now playing; only changes by one step per check.
		/// </summary>
		private int m_CurrentAttackMusicIndex = 0;
		/// <summary>
		/// Sum of maxHealthPoints of the non-friendly units registered while a wave is active.
		/// </summary>
		private float m_CurrentTotalHealthPoints = 0;

		/// <summary>
		/// Units that register or deregister outside a wave leave the health total untouched.
		/// </summary>
		private bool m_WaveActive = false;

		private int m_AudioSourceID = -1;
		#endregion Private Members

		#region Unity Methods
		// Use this for initialization
		void Start () 
		{
			// Removing the handler before adding it leaves a single subscription even if the
			// handler was already attached.
			Level.OnWaveCompleted -= OnWaveCompleted;
			Level.OnWaveCompleted += OnWaveCompleted;

			Level.OnWaveStarted -= OnWaveStarted;
			Level.OnWaveStarted += OnWaveStarted;

			// Start playing idle music as soon as we arrive at level
			AudioManager.StopAllSounds(SoundCategory.CategoryType.Music);
			AudioManager.ClearSoundQueue();
			m_AudioSourceID = AudioManager.PlaySound(m_IdleMusic, true);


			// Music is adaptive, so the music will change depending on the total health points of the enemy units.
			UnitManager.OnUnitRegistered -= OnUnitRegistered;
			UnitManager.OnUnitRegistered += OnUnitRegistered;
			UnitManager.OnUnitDeregistered -= OnUnitDeregistered;
			UnitManager.OnUnitDeregistered += OnUnitDeregistered;
		}

		void OnDestroy()
		{
			Level.OnWaveCompleted -= OnWaveCompleted;
			Level.OnWaveStarted -= OnWaveStarted;

			UnitManager.OnUnitRegistered -= OnUnitRegistered;
			UnitManager.OnUnitDeregistered -= OnUnitDeregistered;
		}
		#endregion

		#region Private Methods
		private void UpdateAttackMusic()
		{
			// Deactivation is checked first and returns, so one call never both drops and raises a
			// tier. For example, if tier 1 activates above 100 and deactivates below 50, a total
			// of 120 moves to tier 1, a total of 60 stays there, and a total of 40 returns to tier
			// 0.
			if(m_CurrentAttackMusicIndex >= 0 && m_CurrentAttackMusicIndex < m_AttackMusic.Length)
			{
				// check deactivation
				if(m_CurrentAttackMusicIndex > 0) 
				{
					AttackMusicData current = m_AttackMusic[m_CurrentAttackMusicIndex];

					if(m_CurrentTotalHealthPoints < current.deactivationHealthPoints) 
					{
						// Health points do not reach the threshold anymore, switch to previous music
			 	  		m_CurrentAttackMusicIndex--;
						PlayAttackMusic(m_CurrentAttackMusicIndex);
						return;
					}
				}

				// check activation
				if(m_CurrentAttackMusicIndex < m_AttackMusic.Length - 1) 
				{
					AttackMusicData next = m_AttackMusic[m_CurrentAttackMusicIndex + 1];
					// The comparison is strict, so a total exactly equal to the threshold does not
					// advance.
					if(m_CurrentTotalHealthPoints > next.activationHealthPoints) 
					{
						// Health points reached the threshold, switch to next music
			 	  		m_CurrentAttackMusicIndex++;
						PlayAttackMusic(m_CurrentAttackMusicIndex);
					}
				}
			}
		}

		private void PlayAttackMusic(int in_Index)
		{
			if(in_Index >= 0 && in_Index < m_AttackMusic.Length) 
			{
				// The tier is queued as a looping track on the current source rather than started
				// at once.
				AudioManager.PlaySoundQueued(m_AudioSourceID, m_AttackMusic[in_Index].soundType, null, default(Vector3), true);
			}
		}
		#endregion Private Methods

		#region Event Handlers
		private void OnWaveCompleted(int in_Wave)
		{
			try
			{
				AudioManager.StopAllSounds(SoundCategory.CategoryType.Music);
				// The after-wave track plays once without looping, and idle music is queued behind
				// it on the same source.
				m_AudioSourceID = AudioManager.PlaySound(m_IdleMusicAfterWave, false);
				AudioManager.ClearSoundQueue();
				AudioManager.PlaySoundQueued(m_AudioSourceID, m_IdleMusic, null, default(Vector3), true);

				m_WaveActive = false;
			} 
			catch (Exception e) 
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnWaveStarted(int in_Wave)
		{
			try
			{
				// Attack music will change dynamically depending on the strength of the attacking units.
				AudioManager.ClearSoundQueue();
				AudioManager.StopAllSounds(SoundCategory.CategoryType.Music);
				m_AudioSourceID = AudioManager.PlaySound(SoundType.Music_Attack_1, true);
				// Each wave starts again from tier 0 with an empty health total.
				m_CurrentAttackMusicIndex = 0;
				m_CurrentTotalHealthPoints = 0;

				m_WaveActive = true;
			} 
			catch (Exception e) 
			{
				ExceptionHandler.HandleException(e);
			}
		}


		private void OnUnitRegistered(MobileUnit in_Unit)
		{
			try
			{
				if(m_WaveActive && !in_Unit.unitData.isFriendly)
				{
					m_CurrentTotalHealthPoints += in_Unit.unitData.maxHealthPoints;

					UpdateAttackMusic();
				}
			} 
			catch (Exception e) 
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnUnitDeregistered(MobileUnit in_Unit)
		{
			try
			{
				if(m_WaveActive && !in_Unit.unitData.isFriendly)
				{
					// Clamping at zero keeps the total from going negative, for example when a
					// unit that registered before the wave is removed during it.
					m_CurrentTotalHealthPoints = Mathf.Max(0, m_CurrentTotalHealthPoints - in_Unit.unitData.maxHealthPoints);

					UpdateAttackMusic();
				}
			} 
			catch (Exception e) 
			{
				ExceptionHandler.HandleException(e);
			}
		}
		#endregion Event Handlers

		/// <summary>
		/// activationHealthPoints is compared while on the tier below, and deactivationHealthPoints
		/// while on this tier.
		/// </summary>
		[Serializable]
		public class AttackMusicData
		{
			public SoundType soundType;
			public float activationHealthPoints;
			public float deactivationHealthPoints;
		}

	}
}
