using UnityEngine;

using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using DorneBex.BaF.Game;


namespace DorneBex.BaF.Game
{
	public class SpecialTaskLevel17 : SpecialTaskBase
	{

		/* Flag if a bee transferred nectar */
		private bool m_WasNectarCollected;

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
			if (in_Type == FieldResource.ResourceType.Nectar)
			{
				m_WasNectarCollected = true;
			}
		}

		#endregion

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
			return !m_WasNectarCollected;
		}

		#endregion

	}
}
