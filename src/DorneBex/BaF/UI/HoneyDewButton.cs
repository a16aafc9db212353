/*
 * Hex-menu button that sends a worker to harvest honeydew on the selected tile, choosing the
 * worker the same way as the resource harvest button. It is usable while the tile has available
 * resources or while its HoneyDewFog component reports fogged.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.UI
{
	public class HoneyDewButton : HexMenuButton
	{
		#region interface

		public override bool Initialise()
		{
			base.Initialise();

			return parentMenu.contextObject.GetComponent<ResourceContainer>() != null;
		}

		public override void Execute()
		{
			base.Execute();

			HexTile currentHex = parentMenu.contextObject.GetComponent<HexTile>();
			if (currentHex != null)
			{
				MobileUnit worker = UnitManager.Instance().GetIdleMobileUnit();
				if (worker == null)
					worker = UnitManager.Instance().GetClosestMobileUnit(parentMenu.contextObject.transform.position);

				if (worker != null)
					worker.AIController.ExecuteTaskCommand(new HarvestHoneyDewTaskCommand(currentHex));
			}
		}

		public override bool RequirementsMet()
		{
			HexTile currentHex = parentMenu.contextObject.GetComponent<HexTile>();
			HoneyDewFog honeyDewFog = currentHex != null ? currentHex.GetComponent<HoneyDewFog>() : null;
			// A tile without available resources still enables the button when it is fogged, so
			// fog by itself is enough.
			if (currentHex != null)
				return (currentHex.resources != null && currentHex.resources.HasAvailableResources()) || honeyDewFog.fogged;
			else
				return false;
		}

		#endregion
	}
}
