using UnityEngine;

using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel2 : SpecialTaskBase
	{
		// Counter for bees built
		private int m_BuiltBeeCount;

		// Heavy tower built collected
		private bool m_HeavyTowerBuilt;


		// Serialized variables
		//	- Setup in the editor
		//------------------------------
		/* Count of bees that need to be built */
		[SerializeField]
		private int m_TargetBeeCount = 4;



		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			UnitManager.OnUnitRegistered -= HandleUnitRegistered;
			UnitManager.OnUnitRegistered += HandleUnitRegistered;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			UnitManager.OnUnitRegistered -= HandleUnitRegistered;
		}

		#endregion MONO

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
			return m_BuiltBeeCount >= m_TargetBeeCount;
		}

		#endregion

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		private void HandleUnitRegistered (MobileUnit in_Unit)
		{
			try
			{
				if (in_Unit.unitType == UnitManager.UnitType.WorkerBee)
				{
					m_BuiltBeeCount++;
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
