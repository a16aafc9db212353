using UnityEngine;

using DorneBex.BaF.Units;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel18 : SpecialTaskBase
	{
		// Counter for emptied pollen resources globally
		private int m_ResourceEmptyCount;

		// Serialized fields
		//	- Setup in the editor
		/* Count of needed empty resources to finish task */
		[SerializeField]
		private int m_NeedResourceEmptyCount = 10;


		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			ResourceLevelVisualization.OnResourceEmpty -= HandleOnResourceEmpty;
			ResourceLevelVisualization.OnResourceEmpty += HandleOnResourceEmpty;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			ResourceLevelVisualization.OnResourceEmpty -= HandleOnResourceEmpty;
		}

		#endregion MONO

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		protected void HandleOnResourceEmpty (FieldResource.ResourceType in_Type)
		{
			if (in_Type == FieldResource.ResourceType.Pollen)
			{
				m_ResourceEmptyCount++;
			}
		}

		#endregion

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return m_ResourceEmptyCount >= m_NeedResourceEmptyCount;
		}

		#endregion

	}

}
