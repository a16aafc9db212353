using UnityEngine;

using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel3 : SpecialTaskBase
	{
		// Counter for level 3 towers
		private int m_Level3Towers;

		// Serialized fields
		//	- Setup in the editor
		/* Count of needed level 3 towers to finish task */
		[SerializeField]
		private int m_TowerCount = 3;


		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			UnitManager.OnBuildingRegistered -= HandleBuildingRegistered;
			UnitManager.OnBuildingRegistered += HandleBuildingRegistered;
			UnitManager.OnBuildingDeregistered -= HandleBuildingDeregistered;
			UnitManager.OnBuildingDeregistered += HandleBuildingDeregistered;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			UnitManager.OnBuildingRegistered -= HandleBuildingRegistered;
			UnitManager.OnBuildingDeregistered -= HandleBuildingDeregistered;
		}

		#endregion MONO

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return m_Level3Towers >= m_TowerCount;
		}

		#endregion

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		private void HandleBuildingDeregistered (Building in_Building)
		{
			try
			{
				(in_Building.unitData as FriendlyUnitData).OnUnitLevelUp -= HandleUnitLevelUp;
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException (e);
			}
		}

		private void HandleBuildingRegistered (Building in_Building)
		{
			try
			{
				(in_Building.unitData as FriendlyUnitData).OnUnitLevelUp -= HandleUnitLevelUp;
				(in_Building.unitData as FriendlyUnitData).OnUnitLevelUp += HandleUnitLevelUp;
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException (e);
			}
		}

		/// <summary>
		/// Handles the unit level up event.
		/// </summary>
		/// <param name="in_UnitData">Upgraded unit.</param>
		/// <param name="in_Level">New level of unit.</param>
		private void HandleUnitLevelUp (FriendlyUnitData in_UnitData, int in_Level)
		{
			try
			{
				if (in_Level == 3)
				{
					m_Level3Towers++;

					CheckTaskCompleted ();
				}
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException (e);
			}
		}

		#endregion

	}

}
