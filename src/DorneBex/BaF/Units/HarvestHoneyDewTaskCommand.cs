/*
 * Runs a honeydew harvest loop for one worker bee on a target tile. Execute subscribes to the
 * tile's own cancel event and the level-wide harvest cancel, switches the bee to its honeydew skin
 * and sends it to the tile. On arrival, the tile's fog is turned off, the bee's carrying capacity
 * is recalculated, and if a transfer is possible a HarvestResourcesState is pushed. Each time a
 * harvest finishes, the check runs again and the bee walks back to the tile, until the check fails
 * or a cancel arrives. Finished undoes the tile selection, the harvest registration and both
 * subscriptions, then idles the controller.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using DorneBex.Utils;
using System;
using UnityEngine;

namespace DorneBex.BaF.Units {
	public class HarvestHoneyDewTaskCommand : UnitAIController.TaskCommand {

		private HexTile m_TargetTile;

		private UnitAIController m_AIController;

		public HarvestHoneyDewTaskCommand ( HexTile in_TargetTile ) : base () {
			m_TargetTile = in_TargetTile;
		}

		public override void Execute(UnitAIController in_AIController) {
			m_AIController = in_AIController;
            m_AIController.isIdle = false;
            // The controller is already marked busy when a null target makes Execute return
            // without any subscriptions.
            if (m_TargetTile == null) {
                return;
            }
            m_TargetTile.OnTileActionCanceled += OnTileActionCancel;
            Level.OnCancelHarvest += OnCancelHarvest;
			ChangeSkin ();
			GoToTarget();
		}

        public override void Update() {
        }

        private void ChangeSkin () {
			// The skin manager is looked up on the parent of the controller's object, not on the
			// controller's own object.
			WorkerBeeSkinManager skinManager = m_AIController.transform.parent.gameObject.GetComponent<WorkerBeeSkinManager>();
			skinManager.ChangeSkin ( WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes.HoneyDew );
		}

		public override void StopTask()
		{
			Finished ();
		}

		private void GoToTarget() {
			GoToHexTileState fieldState = m_AIController.gameObject.AddComponent<GoToHexTileState>();
            fieldState.SetTargetHexTile(m_TargetTile);
            fieldState.OnStateFinished += OnHarvestFieldReached;
            fieldState.OnStateExit += OnStateExit;
            m_AIController.FSM.Clear();
            m_AIController.FSM.PushState(fieldState);
			// The tile is flagged as selected and the harvest registered under its tile type;
			// Finished reverses both.
			m_TargetTile.selected = true;
			Level.Instance().RegisterHarvest(m_TargetTile.hexTileType, m_AIController.unit);
		}

        /// <summary>
        /// Recomputes the bee's capacity for every resource type from the tile, then returns true
        /// only if both the bee and the level stock can take resources from the tile.
        /// </summary>
        private bool CheckFieldForHarvest(HexTile in_HexTile) {
            if (m_TargetTile == null) {
                return false;
            }

            FieldResource.ResourceType[] types = FieldResource.GetTypes();

            for (int i = 0; i < types.Length; i++) {
                FieldResource.ResourceType type = types[i];
                // For example, a tile capacity of 10 and a yield per harvest of 0.5 give the bee a
                // capacity of 5 for that type.
                float capacity = m_TargetTile.resources.GetResourceCapacity(type) * GameParams.globalParameters.GetHarvestParameters(type).resourceYieldPerHarvest;
                if (types[i] == FieldResource.ResourceType.Pollen) {
                    PermanentUpgradeItem.UpgradeLevelData pollenHarvestBonus = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.PollenHarvestBonus);
                    // Pollen gets the unlocked permanent bonus added after scaling, so with a
                    // bonus of 2 the example above becomes 7.
                    capacity += pollenHarvestBonus.value;
                }
                m_AIController.unitData.resources.SetResourceCapacity(type, capacity);
            }

            if (m_AIController.unitData.resources.IsResourceTransferPossible(m_TargetTile.resources)
                && Level.Instance().GetResources().IsResourceTransferPossible(m_TargetTile.resources)) {
                return true;
            }

            return false;
        }
        
        private void Finished () {
            // The tile-specific undo steps are skipped when there is no target, but the level-wide
            // unsubscribe and the FSM reset always run.
            if (m_TargetTile != null) {
                m_TargetTile.selected = false;
				Level.Instance().DeregisterHarvest(m_TargetTile.hexTileType, m_AIController.unit);
				m_TargetTile.OnTileActionCanceled -= OnTileActionCancel;
			} 
			Level.OnCancelHarvest -= OnCancelHarvest;
			m_AIController.FSM.Clear();
            m_AIController.isIdle = true;
        }

        private void OnStateExit ( UnitAIFSMState in_State ) {
            try {
                in_State.OnStateExit -= OnStateExit;
                // Both finish handlers are removed, because the same OnStateExit is attached to
                // the movement state and to the harvest state.
                in_State.OnStateFinished -= OnHarvestFieldFinished;
                in_State.OnStateFinished -= OnHarvestFieldReached;
            }
            catch (System.Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// A cancel on the tile and a level-wide harvest cancel both end the whole command through
        /// Finished.
        /// </summary>
        private void OnTileActionCancel(HexTile in_HexTile) {
            try {
                Finished();
            } catch ( Exception e ) {
                ExceptionHandler.HandleException (e);
            }
        }

        private void OnCancelHarvest(HexTile.TileType in_FieldType) {
            try {
                Finished();
            } catch ( Exception e ) {
                ExceptionHandler.HandleException (e);
            }
        }

        private void OnHarvestFieldReached(UnitAIFSMState in_State) {
            try {
                in_State.OnStateFinished -= OnHarvestFieldReached;
                m_AIController.FSM.PopState();
                HoneyDewFog honeyDewFog = m_TargetTile.GetComponent<HoneyDewFog>();
                // Fog is turned off on arrival, before the capacity check decides whether to
                // harvest.
                honeyDewFog.DisableFog();
                if (!CheckFieldForHarvest(m_TargetTile)) {
                    Finished();
                    return;
                }
                // The harvest state is pushed onto the FSM left after the pop, without clearing
                // it.
                HarvestResourcesState state = m_AIController.gameObject.AddComponent<HarvestResourcesState>();
                state.targetTile = m_TargetTile;
                state.OnStateFinished += OnHarvestFieldFinished;
                state.OnStateExit += OnStateExit;
                m_AIController.FSM.PushState(state);
            }
            catch (System.Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnHarvestFieldFinished(UnitAIFSMState in_State) {
            try {
                in_State.OnStateFinished -= OnHarvestFieldFinished;
                m_AIController.FSM.PopState();
                if (!CheckFieldForHarvest(m_TargetTile)) {
                    Finished();
                    return;
                }
                if (m_TargetTile == null) { // we don't need any more of this resource
                    Finished();
                    return;
                }
                // Loops back to the tile, where GoToTarget clears the FSM again and pushes a new
                // movement state.
                GoToTarget();
            } catch ( Exception e ) {
                ExceptionHandler.HandleException (e);
            }
        }
    }
}
