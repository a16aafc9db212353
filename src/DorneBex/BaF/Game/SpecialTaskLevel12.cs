using UnityEngine;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel12 : SpecialTaskBase
	{
		// Flag to check if an boost is active
		private bool m_BoostIsActive;

		// Flag to check if start wave has started
		private bool m_StartWaveStarted;

		// Flag to check if the task was successfully completed
		private bool m_TaskSucceded;



		// Serialized variables
		//	- Setup in the editor
		//------------------------------
		/* Wave count until a boost must be active to finish the task */
		[SerializeField]
		private int m_StartWave = 2;



		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			Level.OnBoostStarted -= HandleBoostStarted;
			Level.OnBoostStarted += HandleBoostStarted;

			Level.OnBoostEnded -= HandleBoostStoped;
			Level.OnBoostEnded += HandleBoostStoped;

			Level.OnWaveStarted -= HandleWaveStarted;
			Level.OnWaveStarted += HandleWaveStarted;
		}

		/// <summary>
		/// Raises the destroy event.
		/// Deregister event listeners.
		/// </summary>
		private void OnDestroy ()
		{
			Level.OnBoostStarted -= HandleBoostStarted;
			Level.OnBoostEnded -= HandleBoostStoped;

			Level.OnWaveStarted -= HandleWaveStarted;
		}

		#endregion MONO

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		/// <summary>
		/// Handles the boost started event.
		/// </summary>
		protected void HandleBoostStarted ()
		{
			m_BoostIsActive = true;
		}

		/// <summary>
		/// Handles the boost stoped event.
		/// </summary>
		protected void HandleBoostStoped ()
		{
			// If boost stop after the start wave had started
			// the task is failed.
			if (m_StartWaveStarted)
			{
				m_TaskSucceded = false;
			}

			m_BoostIsActive = false;
		}

		/// <summary>
		/// Handles the wave started event.
		/// </summary>
		/// <param name="in_Wave">Started wave number.</param>
		protected void HandleWaveStarted (int in_Wave)
		{
			// If the boost is active and the given wave is the one
			// to success the task, set flags.
			if (in_Wave == m_StartWave && m_BoostIsActive)
			{
				m_TaskSucceded = true;
				m_StartWaveStarted = true;
			}
		}

		#endregion

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		/// <summary>
		/// Custom task success logic.
		/// </summary>
		/// <returns>The if true, task successfully completed.</returns>
		protected override bool CustomCheckLogic ()
		{
			return m_TaskSucceded;
		}

		#endregion

	}
}
