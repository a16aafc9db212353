/*
 * Turns the start-wave button's interactability on and off from level events. It is disabled when
 * a wave starts, and re-enabled when a wave completes or the level resumes after a defeat, as long
 * as the wave logic reports a non-negative count of waves left. A click first asks the script
 * sequence whether a StartWave interaction is allowed. Only then does it start the next wave.
 */
using System;
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	public class StartWaveButtonController : MonoBehaviour 
	{	
		void OnEnable()
		{		
			Level.OnWaveStarted -= OnWaveStarted;
			Level.OnWaveStarted += OnWaveStarted;
			
			Level.OnWaveCompleted -= OnWaveCompleted;
			Level.OnWaveCompleted += OnWaveCompleted;
			
			Level.OnLevelContinuedAfterDefeat -= HandleLevelContinuedAfterDefeated;
			Level.OnLevelContinuedAfterDefeat += HandleLevelContinuedAfterDefeated;
		}
		
		private void OnDisable()
		{
			Level.OnWaveStarted -= OnWaveStarted;
			Level.OnWaveCompleted -= OnWaveCompleted;
			Level.OnLevelContinuedAfterDefeat -= HandleLevelContinuedAfterDefeated;
		}

		public void OnButtonClicked()
		{
			try
			{
				// Passes default interaction data, since starting a wave needs no extra
				// parameters.
				bool valid = ScriptSequence.ScriptSequenceManager.ValidateInteraction(ScriptSequence.InteractionType.StartWave, default(ScriptSequence.InteractionData));
				
				// Each link is null-checked, so a click with no level or no wave logic does
				// nothing.
				if(valid && Level.Instance() != null && Level.Instance().waveLogic != null)
					Level.Instance().waveLogic.StartNextWave();
			}
			catch(System.Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		public void Activate()
		{
			// Fetches the Button on every call rather than caching it.
			gameObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
		}

		public void Deactivate()
		{
			gameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
		}

		#region Callbacks

		/* --------------------- Callbacks ------------------------ */
		
		private void OnWaveStarted(int in_Wave)
		{
			try
			{
				Deactivate();
			}
			catch(Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}
		
		private void OnWaveCompleted(int in_Wave)
		{
			try
			{
				// check if not last wave
				if(Level.Instance() != null && Level.Instance().waveLogic != null && Level.Instance().waveLogic.numberOfWavesLeft >= 0)
				{
					Activate();
				}
			}
			catch(Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}
		
		private void HandleLevelContinuedAfterDefeated()
		{
			try
			{
				// check if not last wave
				if(Level.Instance() != null && Level.Instance().waveLogic != null && Level.Instance().waveLogic.numberOfWavesLeft >= 0)
				{
					Activate();
				}
			}
			catch(Exception exception)
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		#endregion
	}
}
