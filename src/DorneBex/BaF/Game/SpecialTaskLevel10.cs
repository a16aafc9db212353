using UnityEngine;

using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel10 : SpecialTaskBase
	{
		// Counter for built buildings
		private int m_BuildCount;

		// Flag to check if the allowed parallel building count was exceeded
		private bool m_WasMoreThanMax;

		// Serialized fields
		//	- Setup in the editor
		//------------------------------
		/* Maximum count of buildings that can be built at the same time */
		[SerializeField]
		private int m_MaxParallelBuidlingCount = 5;



		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		// Register callbacks for starting the construction.
		private void Start ()
		{
			// Register event listeners
			UnitManager.OnBuildingRegistered -= HandleBuildingRegisterd;
			UnitManager.OnBuildingRegistered += HandleBuildingRegisterd;

			UnitManager.OnBuildingDeregistered -= HandleBuildingUnregistered;
			UnitManager.OnBuildingDeregistered += HandleBuildingUnregistered;
		}

		/// <summary>
		/// Raises the destroy event.
		/// Callbacks are unregistered.
		/// </summary>
		private void OnDestroy ()
		{
			// Deregister UnitManager events
			UnitManager.OnBuildingRegistered -= HandleBuildingRegisterd;
			UnitManager.OnBuildingDeregistered -= HandleBuildingUnregistered;
		}

		#endregion MONO

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		protected void HandleBuildingRegisterd (Building in_Building)
		{
			// Increase building count
			m_BuildCount++;

			// If more buildings built than allowed, set failed flag
			if (m_BuildCount > m_MaxParallelBuidlingCount)
				m_WasMoreThanMax = true;
		}

		/// <summary>
		/// Handles the building unregistered event.
		/// </summary>
		/// <param name="in_Building">Building that was unregistered.</param>
		protected void HandleBuildingUnregistered (Building in_Building)
		{
			// Decrease count
			m_BuildCount--;
		}

		#endregion

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return !m_WasMoreThanMax;
		}

		#endregion

	}

}
