using UnityEngine;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel20 : SpecialTaskBase
	{

		// Last completed wave
		private int m_LastCompletedWave;

		// Flag to indicate if task was successful
		private bool m_IsTaskSuccessfull;

		// Serialized variables
		//	- Setup in the editor
		//------------------------------
		/* Wave number that must be completed before the portal is destroyed */
		[SerializeField]
		private int m_NeededCompletedWave = 5;

		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			// Register eventlisteners
			Level.OnWaveCompleted -= HandleWaveCompleted;
			Level.OnWaveCompleted += HandleWaveCompleted;

			DorneBex.BaF.Units.EnemyBuilding.OnEnemyBuildingDestroyed -= HandleEnemyBuildingDestroyed;
			DorneBex.BaF.Units.EnemyBuilding.OnEnemyBuildingDestroyed += HandleEnemyBuildingDestroyed;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			// Unregister portal destroyed event
			DorneBex.BaF.Units.EnemyBuilding.OnEnemyBuildingDestroyed -= HandleEnemyBuildingDestroyed;

			// Unregister event listeners
			Level.OnWaveCompleted -= HandleWaveCompleted;
		}

		#endregion MONO

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		/// <summary>
		/// Handles the Wave completed event.
		/// </summary>
		/// <param name="in_Wave">Last completed wave number.</param>
		protected void HandleWaveCompleted (int in_Wave)
		{
			m_LastCompletedWave = in_Wave;
		}

		/// <summary>
		/// Handles the enemy building destroyed event.
		/// </summary>
		/// <param name="in_Building">Destroyed building, not needed.</param>
		protected void HandleEnemyBuildingDestroyed (DorneBex.BaF.Units.EnemyBuilding in_Building)
		{
			m_IsTaskSuccessfull = m_LastCompletedWave >= m_NeededCompletedWave;
		}

		#endregion

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return m_IsTaskSuccessfull;
		}

		#endregion

	}

}
