using UnityEngine;

using DorneBex.BaF.Units;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.Utils;


namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel13 : SpecialTaskBase
	{
		// Flag to check if the task condition is ok
		private bool m_SpecialTaskCompleted = true;

		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		private void Start ()
		{
			// Add callback listeners
			BuildTowerButton.OnTowerBuiltOnHexTile -= HandleTowerBuiltOnHexTile;
			BuildTowerButton.OnTowerBuiltOnHexTile += HandleTowerBuiltOnHexTile;

			// Set flag for no pollen towers
			m_SpecialTaskCompleted = true;
		}

		/// <summary>
		/// Unregister callback method.
		/// </summary>
		private void OnDestroy ()
		{
			BuildTowerButton.OnTowerBuiltOnHexTile -= HandleTowerBuiltOnHexTile;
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

		private void HandleTowerBuiltOnHexTile (Building in_Tower, HexTile in_HexTile)
		{
			try
			{
				// Check if build tower is placed on a pollen tile
				if (in_HexTile != null && in_HexTile.resourceType == FieldResource.ResourceType.Pollen &&
				    !in_HexTile.resources.AllResourcesDepleted ())
				{
					m_SpecialTaskCompleted = false;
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
