/*
 * An AITask that moves its unit toward a hex tile's position. OnStart sets the movement
 * controller's target and listens for arrival. Both the arrival handler and OnExit detach that
 * listener, so the arrival callback runs at most once per start and none is left behind after
 * exit.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Premium;
using System;
using UnityEngine;
using DorneBex.Utils;

namespace DorneBex.BaF.Units {
    public class HarvestResources : AITask {
        private HexTile m_HexTile;

        public HarvestResources() : base() {
        }

        protected override void OnStart() {
            base.OnStart();
            // The target is the tile's world position, read once at start; later moves of the tile
            // are not followed.
            m_AIController.movementController.targetPosition = m_HexTile.transform.position;
            m_AIController.movementController.OnArrivedAtTarget += OnArrivedAtHexTile;
        }

        protected override void OnUpdate() {
            base.OnUpdate();
        }

        protected override void OnExit() {
            m_AIController.movementController.OnArrivedAtTarget -= OnArrivedAtHexTile;
            base.OnExit();
        }

        private void OnArrivedAtHexTile() {
            try {
                // The handler removes itself so the arrival callback is not invoked again for a
                // later target.
                m_AIController.movementController.OnArrivedAtTarget -= OnArrivedAtHexTile;
            }
            catch (Exception e) {
                ExceptionHandler.HandleException(e);
            }
        }

        private void SetTargetHexTile(HexTile in_HexTile) {
        }
    }
}
