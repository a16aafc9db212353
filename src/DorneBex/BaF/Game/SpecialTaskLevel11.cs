using UnityEngine;

using DorneBex.BaF.Units;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel11 : SpecialTaskBase
	{
		// Counter for field harvests
		private int m_FieldHarvestCount;

		// Serialized fields
		//	- Setup in the editor
		//------------------------------
		/* Type of resource that must be harvested for the task to succeed */
		[SerializeField]
		private FieldResource.ResourceType m_ResourceType = FieldResource.ResourceType.HoneyDew;

		/* Count of needed harvests to finish task */
		[SerializeField]
		private int m_MinFieldHarvestCount = 2;



		//////////////////////////////////////
		// MONO
		//////////////////////////////////////
		#region MONO

		// Use this for initialization.
		private void Start ()
		{
			Level.OnBeeTransferedResource -= HandleBeeTransferedResource;
			Level.OnBeeTransferedResource += HandleBeeTransferedResource;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy ()
		{
			Level.OnBeeTransferedResource -= HandleBeeTransferedResource;
		}

		#endregion MONO

		//////////////////////////////////////
		// CALLBACK METHODS
		//////////////////////////////////////
		#region CALLBACK METHODS

		/// <summary>
		/// Handles the bee transfered resource event.
		/// </summary>
		/// <param name="in_Bee">Worker bee that transfered resources.</param>
		/// <param name="in_Type">Type of transfered resource.</param>
		protected void HandleBeeTransferedResource (WorkerBee in_Bee, FieldResource.ResourceType in_Type)
		{
			if (in_Type == m_ResourceType)
			{
				m_FieldHarvestCount++;

				CheckTaskCompleted();
			}
		}

		#endregion

		//////////////////////////////////////
		// COMMON SPECIAL TASK LOGIC
		//////////////////////////////////////
		#region COMMON SPECIAL TASK LOGIC

		protected override bool CustomCheckLogic ()
		{
			return m_FieldHarvestCount >= m_MinFieldHarvestCount;
		}

		#endregion

	}
}
