using UnityEngine;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel19 : SpecialTaskBase
	{

		// Last wave number that was started
		private int m_LastStartedWave;

		// Serialized fields
		//	- Setup in the editor
		//------------------------------
		/* Wave until the task needs to be finsihed */
		[SerializeField]
		private int m_FinishWave = 5;



		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			Level.OnWaveStarted -= HandleWaveStarted;
			Level.OnWaveStarted += HandleWaveStarted;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			Level.OnWaveStarted -= HandleWaveStarted;
		}

		#endregion MONO

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		protected void HandleWaveStarted (int in_Wave)
		{
			m_LastStartedWave = in_Wave;
		}

		#endregion

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return m_LastStartedWave < m_FinishWave;
		}

		#endregion

	}

}
