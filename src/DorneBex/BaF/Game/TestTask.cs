/*
 * Passes the task once at least one heavy tower building and one worker bee unit have been
 * registered with UnitManager. Each registration handler records its part and then calls
 * CheckTaskCompleted, so a check runs on every registration, including those of other types.
 */
using UnityEngine;

using DorneBex.BaF.Units;


namespace DorneBex.BaF.Game
{
	public class TestTask : SpecialTaskBase
	{
		// Count of built bees
		private int m_BuiltBeeCount;

		// Flag if a heavy tower was built
		private bool m_HeavyTowerBuilt;

		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			UnitManager.OnUnitRegistered -= HandleUnitRegistered;
			UnitManager.OnUnitRegistered += HandleUnitRegistered;

			UnitManager.OnBuildingRegistered -= HandleBuildingRegistered;
			UnitManager.OnBuildingRegistered += HandleBuildingRegistered;

			Debug.Log ("Test Task Logic started.");
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			// These static events keep a reference to this instance, so both handlers are detached
			// when the object is destroyed.
			UnitManager.OnUnitRegistered -= HandleUnitRegistered;
			UnitManager.OnBuildingRegistered -= HandleBuildingRegistered;
		}

		#endregion MONO

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			// Both parts are needed, and the bee count matters only as zero or not zero; for
			// example, one heavy tower and no bees gives false.
			return m_HeavyTowerBuilt && m_BuiltBeeCount >= 1;
		}

		#endregion

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		private void HandleBuildingRegistered (Building in_Building)
		{
			// The flag is only ever set to true, so a heavy tower still counts after it is
			// removed.
			if (in_Building.unitType == UnitManager.UnitType.HeavyTower)
			{
				m_HeavyTowerBuilt = true;
			}

			CheckTaskCompleted();
		}

		private void HandleUnitRegistered (MobileUnit in_Unit)
		{
			if (in_Unit.unitType == UnitManager.UnitType.WorkerBee)
			{
				m_BuiltBeeCount++;
			}

			CheckTaskCompleted();
		}

		#endregion

	}

}
