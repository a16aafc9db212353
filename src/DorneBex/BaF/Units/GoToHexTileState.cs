/*
 * Moves a worker along a hex path to a tile given by SetTargetHexTile, stopping m_ArrivalRadius
 * tiles short of it. OnEnter builds the path with worker block flags and starts movement. The
 * movement controller's OnArrivedAtTarget then raises OnHiveArrived, which is wired to the
 * WorkerBee only when the target is the hive, and finishes the state. If no path exists, the state
 * pops itself off the FSM. The target tile must be set before entering, since OnEnter and OnExit
 * read its coords.
 */
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;
using DorneBex.Utils.PathFinding;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
    public class GoToHexTileState : UnitAIFSMState
    {
        public delegate void DelegateOnHiveArrived();
        public event DelegateOnHiveArrived OnHiveArrived;
        
        IUnitMovementController m_MovementController;
        HexTile m_TargetHexTile;
        int m_ArrivalRadius;
        
        public GoToHexTileState()
            : base()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();

            if (m_TargetHexTile.coords == BeeHive.Instance().coords)
            {
                // Removing before adding keeps exactly one subscription, even when the state is
                // entered repeatedly.
                OnHiveArrived -= m_AIController.unit.GetComponent<WorkerBee>().OnHiveArrived;
                OnHiveArrived += m_AIController.unit.GetComponent<WorkerBee>().OnHiveArrived;
            }

            m_MovementController = m_AIController.movementController;
            GoToTargetTile();
            m_AIController.animator.ResetTrigger("Idle");
            m_AIController.animator.ResetTrigger("Collect");
            m_AIController.animator.ResetTrigger("Fly");
            m_AIController.animator.SetTrigger("Fly");
        }

        /// <summary>
        /// Per-frame movement is left to the movement controller; this override does nothing, not
        /// even call the base.
        /// </summary>
        public override void OnUpdate()
        {
            
        }

        public override void OnExit()
        {
            base.OnExit();
            
            if (m_TargetHexTile.coords == BeeHive.Instance().coords)
            {
                OnHiveArrived -= m_AIController.unit.GetComponent<WorkerBee>().OnHiveArrived;
            }

            // Unsubscribing here stops a later arrival, reached under another state, from
            // finishing this one.
            m_AIController.movementController.OnArrivedAtTarget -= OnArrivedAtTarget;
            m_MovementController.StopMovement();
        }

        public void SetTargetHexTile(HexTile in_HexTile)
        {
            m_TargetHexTile = in_HexTile;
        }
        
        public void SetArrivalRadius(int in_Radius)
        {
            // Negative radii are clamped to 0, which means travelling all the way onto the tile.
            m_ArrivalRadius = Mathf.Max(0, in_Radius);
        }

        bool GoToTargetTile()
        {
            if (m_TargetHexTile != null)
            {
                // Remove-then-add avoids a double subscription if the path is requested again
                // while subscribed.
                m_AIController.movementController.OnArrivedAtTarget -= OnArrivedAtTarget;
                m_AIController.movementController.OnArrivedAtTarget += OnArrivedAtTarget;

                AxialCoords fromCoords = Level.Instance().GetHexGrid().ConvertWorldCoordsToAxialCoords(m_AIController.unitData.transform.position);
                AxialCoords toCoords = m_TargetHexTile.coords;

                List<Tile> path = Level.Instance().GetHexGrid().GetPath(fromCoords, toCoords, DorneBex.BaF.Hex.BlockFlags.WORKER_BEE_BLOCKFLAGS);
                if (path != null)
                {
                    // Removes the last tiles so the unit stops short: radius 2 on a 6-tile path
                    // removes 2 tiles and leaves 4. A radius at least the path length empties the
                    // path.
                    int removalCount = Mathf.Min(m_ArrivalRadius, path.Count);
                    if(removalCount > 0)
                    {
                        path.RemoveRange(path.Count - removalCount, removalCount);
                    }
                    m_AIController.movementController.SetPath(path);
                }
                else
                {
                    // An unreachable tile ends the state by popping it rather than leaving the
                    // unit waiting for an arrival that never comes.
                    m_FSM.PopState();
                    Debug.LogWarning("No path found!");
                    return false;
                }
                m_AIController.movementController.StartMovement();

                return true;
            }
            else
            {
                Debug.LogWarning("Missing Target Tile!");
                return false;
            }
        }
        
        void OnArrivedAtTarget()
        {
            try
            {
                // OnHiveArrived may have no subscriber, because it is only wired up for the hive
                // tile.
                if (OnHiveArrived != null)
                    OnHiveArrived();

                Finish();
            }
            catch (System.Exception exc)
            {
                // Exceptions are caught here so they do not escape into the movement controller's
                // event raise.
                ExceptionHandler.HandleException(exc);
            }
        }
    }
}
