/*
 * Touch control for a worker bee. Input is disabled while the bee is caged, and the bee stops
 * moving while the player aims. On release, Execute fills an InteractionData for the chosen target
 * (tile, tower or cage) and asks ScriptSequenceManager to validate a MoveBee interaction. If
 * validation passes, it plays a sound and hands the matching task command to the unit's AI
 * controller.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;

	public class FighterTouchControl : TouchControlBase
	{
		protected override void OnEnabled ()
		{
			base.OnEnabled ();
			m_Unit = GetComponent <MobileUnit> ();
			SetActivationLayer ("WorkerBee");
		}

		protected override void OnUpdated ()
		{
			// The cast assumes the unit is a WorkerBee. The flag is refreshed before the base
			// update so that the base class sees the current caged state.
			m_ControlsEnabled = !(m_Unit as WorkerBee).isCaged;
			base.OnUpdated ();
		}

		protected override void StartTargeting ()
		{
			base.StartTargeting ();
			// Pauses the bee while the player drags, and EndTargeting resumes it.
			m_Unit.movementController.StopMovement ();
		}

		protected override void EndTargeting ()
		{
			base.EndTargeting ();
			m_Unit.movementController.StartMovement ();
		}

		protected override void UpdateTargeting ()
		{
			base.UpdateTargeting ();
		}

		protected override void Execute ()
		{
			var interactionData = new ScriptSequence.InteractionData ();
			// Defaults to None so that tower and cage interactions are validated without a tile
			// type.
			interactionData.hextileType = DorneBex.BaF.Hex.HexTile.TileType.None;
			switch (m_TargetType)
			{
				case TargetType.HexTile:
					interactionData.beeMovement = ScriptSequence.BeeMovementType.Hextile;
					// Zero coordinates count as no tile, so the case ends silently with no sound.
					if (m_CurrentCoords != Hex.AxialCoords.zero)
					{
						var hexTile = m_HexGrid.GetHexTile (m_CurrentCoords);
						// A missing tile also exits without a sound or a command.
						if (hexTile == null)
							break;
						interactionData.hextileType = hexTile.hexTileType;
						interactionData.axialCoords = hexTile.coords;
						// A failed validation plays the fail sound and returns before any command
						// or custom logic runs.
						if (ScriptSequence.ScriptSequenceManager.ValidateInteraction (ScriptSequence.InteractionType.MoveBee, interactionData) == false)
						{
							m_Voice.PlayReleaseFailSound ();
							return;
						}
						if (hexTile != null)
						{
							CustomExecutionLogic (m_TargetType);
							m_Voice.PlayReleaseSound ();

							// Only the listed tile types get a GoToTileTaskCommand. Other valid
							// tiles still play the release sound, but the bee is given no task.
							switch (hexTile.hexTileType)
							{
								case DorneBex.BaF.Hex.HexTile.TileType.Meadow:
								case DorneBex.BaF.Hex.HexTile.TileType.Desert:
								case DorneBex.BaF.Hex.HexTile.TileType.PollutedDesert:
								case DorneBex.BaF.Hex.HexTile.TileType.Water:
								case DorneBex.BaF.Hex.HexTile.TileType.Field:
								case DorneBex.BaF.Hex.HexTile.TileType.HoneyDewForest:
								case DorneBex.BaF.Hex.HexTile.TileType.SpawnPoint:
									m_Unit.AIController.ExecuteTaskCommand (new GoToTileTaskCommand (hexTile));
									break;
							}
						}
					}
					break;
				case TargetType.Tower:
					interactionData.beeMovement = ScriptSequence.BeeMovementType.Tower;
					if (m_CurrentTower != null)
					{
						interactionData.axialCoords = m_CurrentTower.coords;
						interactionData.unitType = m_CurrentTower.unitType;
						if (ScriptSequence.ScriptSequenceManager.ValidateInteraction (ScriptSequence.InteractionType.MoveBee, interactionData) == false)
						{
							m_Voice.PlayReleaseFailSound ();
							return;
						}
						CustomExecutionLogic (m_TargetType);
						m_Voice.PlayReleaseSound ();
						m_Unit.AIController.ExecuteTaskCommand (new MountTowerTaskCommand (m_CurrentTower));
					}
					break;
				case TargetType.Cage:
					// The cage case only checks validation and gives it no coordinates or unit
					// type.
					if (m_CurrentCage != null)
					{
						interactionData.beeMovement = ScriptSequence.BeeMovementType.Cage;
						if (ScriptSequence.ScriptSequenceManager.ValidateInteraction (ScriptSequence.InteractionType.MoveBee, interactionData) == false)
						{
							m_Voice.PlayReleaseFailSound ();
							return;
						}
						CustomExecutionLogic (m_TargetType);
						m_Voice.PlayReleaseSound ();
						// The bee to release is the WorkerBee found on the cage transform's
						// parent.
						m_Unit.AIController.ExecuteTaskCommand (new ReleaseBeeTaskCommand (m_CurrentCage.parent.GetComponent <WorkerBee> ()));
					}
					break;
				case TargetType.None:
					// Releasing over nothing counts as a failed drop.
					m_Voice.PlayReleaseFailSound ();
					break;
			}
		}
	}
}
