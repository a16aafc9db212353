/*
 * Sends a worker bee back to the hive and unloads what it carries into the level's stock, one
 * resource type at a time. Execute clears the unit's FSM and pushes a movement state toward the
 * hive tile. When that state finishes, OnHiveFieldReached pops it and tries the delivery. If any
 * type is still left on the bee, Update counts down a one-second timer and tries again. Once
 * nothing is left, Finished empties the FSM and marks the controller idle.
 */
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Premium;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.Units {
    public class DeliverResourcesTaskCommand : UnitAIController.TaskCommand {

        private HexTile m_HiveTile;
		
		private HashSet<HexTile> m_ConnectedTiles;

        private UnitAIController m_AIController;

        private float m_RetryDeliveryTimer;

        public DeliverResourcesTaskCommand() {
            // The hive tile is resolved once, when the command is built, from the grid tile at the
            // hive's coordinates; it stays null if no tile is found there.
            m_HiveTile = Level.Instance().GetHexGrid().GetHexTile(BeeHive.Instance().coords);
        }

        public override void Execute(UnitAIController in_AIController) {
            m_AIController = in_AIController;
            // The controller is marked busy even when there is no hive tile, in which case no
            // movement is started.
            m_AIController.isIdle = false;
            if (m_HiveTile != null) {
                GoToHive();
            }
        }

        public override void Update() {
            // The timer is only above zero after a failed delivery; zero means no retry is
            // pending.
            if (m_RetryDeliveryTimer > 0) {
                m_RetryDeliveryTimer -= Time.deltaTime;
                if (m_RetryDeliveryTimer <= 0) {
                    // Clamping to exactly zero before the retry stops the next frame from counting
                    // a negative value down again.
                    m_RetryDeliveryTimer = 0;
                    DeliverResources();
                }
            }
        }

        public override void StopTask() {
            Finished();
        }

        private void GoToHive() {
            // The movement state is added as a component on the controller's game object and owned
            // by the FSM once pushed.
            GoToHexTileState fieldState = m_AIController.gameObject.AddComponent<GoToHexTileState>();
            fieldState.SetTargetHexTile(m_HiveTile);
            // An arrival radius of 1 lets the bee stop at the hive without entering the hive tile
            // itself.
            fieldState.SetArrivalRadius(1);
            fieldState.OnStateFinished += OnHiveFieldReached;
            fieldState.OnStateExit += OnStateExit;
            // Clearing first guarantees the movement state is the only state on the stack.
            m_AIController.FSM.Clear();
            m_AIController.FSM.PushState(fieldState);
        }

        /// <summary>
        /// Unhooks the arrival handler from the current state so a late finish cannot start another
        /// delivery, then empties the FSM.
        /// </summary>
        private void Finished() {
            (m_AIController.FSM.GetCurrentState() as UnitAIFSMState).OnStateFinished -= OnHiveFieldReached;
            m_AIController.FSM.Clear();
            m_AIController.isIdle = true;
        }

        private void DeliverResources() {
            bool bDone = true;
            for (int i = 0 ; i < FieldResource.GetTypes().Length ; ++i) {
                // The non-short-circuit &= calls DeliverResources for every type, even after one
                // has already failed.
                bDone &= DeliverResources(FieldResource.GetTypes()[i]);
            }
            // if we are done delivering, finish this command.
            if (bDone) {
                Finished();
            } else {
                // If we are not yet done, set up a retry timer and try again later.
                m_RetryDeliveryTimer = 1;
            }
        }

        /// <summary>
        /// Returns true when the bee holds none of this type afterwards. With 12.7 units delivered,
        /// the popup shows "+12", because the cast to int truncates.
        /// </summary>
        private bool DeliverResources(FieldResource.ResourceType in_ResourceType) {
            float todeliver = m_AIController.unitData.resources.GetAvailableResources(in_ResourceType);
            if ((todeliver > 0)) {
                // The level transfers from the bee's whole resource store, and the returned
                // package tells how much of each type was moved.
                ResourcePackage delivery = Level.Instance().BeeTransferHarvestedResources(m_AIController.unit as WorkerBee, m_AIController.unitData.resources);
                float delivered = delivery.GetResource(in_ResourceType);
                if ( delivered > 0 ) {
					HarvestParameters parameters = GameParams.globalParameters.GetHarvestParameters(in_ResourceType);
					// When no harvest parameters exist for the type, the popup uses white text
					// with a black outline.
					Color color = parameters != null ? parameters.color : new Color(1f, 1f, 1f, 1f);
					Color outlineColor = parameters != null ? parameters.outlineColor : new Color(0f, 0f, 0f, 1f);
					GUIManager.Instance().CreateBlimp (m_HiveTile.transform.position, "+" + (int)delivery.GetResource(in_ResourceType), color, outlineColor);
				}
                // The amount is read again after the transfer, because the level may have accepted
                // only part of it.
                todeliver = m_AIController.unitData.resources.GetAvailableResources(in_ResourceType);
                return todeliver == 0f;
            } else {
                return true;
            }
        }

        private void OnStateExit(UnitAIFSMState in_State) {
            try {
                in_State.OnStateExit -= OnStateExit;
            }
            catch (System.Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnHiveFieldReached(UnitAIFSMState in_State) {
            try {
                in_State.OnStateFinished -= OnHiveFieldReached;
				// The movement state is popped before delivering, so a retry or Finished starts
				// from an FSM without it.
				m_AIController.FSM.PopState();
                DeliverResources();
            }
            catch (System.Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
