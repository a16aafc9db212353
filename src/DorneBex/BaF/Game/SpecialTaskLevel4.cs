/*
 * Passes the level's special task once the honeydew amount reported by Level.OnHoneyDewAdded
 * reaches a target set in the editor. Start attaches the honeydew and tower-built listeners, and
 * OnDestroy detaches them. Each honeydew report stores the amount and then calls
 * CheckTaskCompleted.
 */
using UnityEngine;

using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel4 : SpecialTaskBase
	{
		// Holding honeydew collected
		private int m_CollectedHoneyDew;

		// Serialized variables
		//	- Setup in the editor
		//------------------------------
		/* Target amount of honeydew needed */
		[SerializeField]
		private int m_TargetHoneyDewAmount = 100;


		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			// Removing the handler before adding it keeps a single subscription even if Start runs
			// again on the same instance.
			Level.OnHoneyDewAdded -= HandleHoneyDewAdded;
			Level.OnHoneyDewAdded += HandleHoneyDewAdded;

			BuildTowerButton.OnTowerBuiltOnHexTile -= HandleBuildTowerOnHextile;
			BuildTowerButton.OnTowerBuiltOnHexTile += HandleBuildTowerOnHextile;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			Level.OnHoneyDewAdded -= HandleHoneyDewAdded;
			BuildTowerButton.OnTowerBuiltOnHexTile -= HandleBuildTowerOnHextile;
		}

		#endregion MONO

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return m_CollectedHoneyDew >= m_TargetHoneyDewAmount;
		}

		#endregion

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		private void HandleHoneyDewAdded (float in_NewAmount)
		{
			try
			{
				// The reported value replaces the stored amount instead of adding to it, and the
				// cast truncates, so 99.9 becomes 99 and still misses the default target of 100.
				m_CollectedHoneyDew = (int)in_NewAmount;

				CheckTaskCompleted();
			}
			catch (System.Exception e)
			{
				ExceptionHandler.HandleException (e);
			}
		}

		private void HandleBuildTowerOnHextile (Building in_Tower, HexTile in_HexTile)
		{
		}

		#endregion

	}

}
