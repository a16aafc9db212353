using UnityEngine;

using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils;


namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel15 : SpecialTaskBase
	{

		// Flag to check if the task condition is ok
		private bool m_SpecialTaskCompleted = true;

		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			// Add callback listeners
			Tower.OnTowerMounted -= HandleTowerMounted;
			Tower.OnTowerMounted += HandleTowerMounted;
		}

		/// <summary>
		/// Raises the destroy event.
		/// Deregister callbacks.
		/// </summary>
		private void OnDestroy ()
		{
			Tower.OnTowerMounted -= HandleTowerMounted;
		}

		#endregion MONO

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return m_SpecialTaskCompleted;
		}

		#endregion

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		private void HandleTowerMounted (Tower in_Tower)
		{
			try
			{
				if (in_Tower != null)
				{
					if (in_Tower.unitType == UnitManager.UnitType.SlowDownTower ||
					    in_Tower.unitType == UnitManager.UnitType.SlowDownTower_Upgrade1 ||
					    in_Tower.unitType == UnitManager.UnitType.SlowDownTower_Upgrade2)
					{
						m_SpecialTaskCompleted = false;
					}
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
