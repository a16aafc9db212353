using UnityEngine;
using System.Collections.Generic;

using DorneBex.BaF.Units;
using DorneBex.Utils;


namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel16 : SpecialTaskBase
	{

		// Built tower type dictionary
		private Dictionary<UnitManager.UnitType, bool> m_BuiltTowerTypes;


		// Flag to set special task passed check
		private bool m_SpecialTaskCompleted;

		public SpecialTaskLevel16 ()
		{
			m_BuiltTowerTypes = new Dictionary<UnitManager.UnitType, bool>()
		    {
				{ UnitManager.UnitType.MGTower, false },
				{ UnitManager.UnitType.HeavyTower, false },
				{ UnitManager.UnitType.BombardierBeetle, false },
				{ UnitManager.UnitType.MineThrower, false },
				{ UnitManager.UnitType.WatchTower, false },
				{ UnitManager.UnitType.SlowDownTower, false }
			};
		}

		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			// Add callback listeners
			UnitManager.OnBuildingRegistered -= HandleBuildingRegistered;
			UnitManager.OnBuildingRegistered += HandleBuildingRegistered;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			UnitManager.OnBuildingRegistered -= HandleBuildingRegistered;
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

		private void HandleBuildingRegistered (Building in_Building)
		{
			try
			{
				// Check if building is tower and built
				if (m_BuiltTowerTypes.ContainsKey (in_Building.unitType))
				{
					m_BuiltTowerTypes [in_Building.unitType] = true;
				}

				// Check if all towers have been built
				m_SpecialTaskCompleted = true;

				foreach (KeyValuePair<UnitManager.UnitType, bool> data in m_BuiltTowerTypes)
				{
					// If one tower was not built, task not completed
					if (!data.Value)
					{
						m_SpecialTaskCompleted = false;
					}
				}

				CheckTaskCompleted ();
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException (e);
			}
		}

		#endregion

	}

}
