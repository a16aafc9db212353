/*
 * Sends a worker bee to a caged worker bee's tile, releases that bee from its cage on arrival, and
 * logs an analytics event with the level number. The bee drops its carried resources first. The
 * walk is a GoToHexTileState pushed onto a cleared FSM, and its finished event calls back here.
 * Cage state is checked both in Execute and on arrival, so a bee freed meanwhile is not released
 * again and the task just ends.
 */
using System;
using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UnityServices;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class ReleaseBeeTaskCommand : UnitAIController.TaskCommand
    {
        private WorkerBee                  m_TargetWorkerBee;
        private FieldResource.ResourceType m_ResourceType;
        private HexTile                    m_HiveTile;
        private HashSet<HexTile >          m_ConnectedTiles;
        private UnitAIController           m_AIController;

        public ReleaseBeeTaskCommand(WorkerBee in_WorkerBee)
        {
            m_TargetWorkerBee = in_WorkerBee;
        }

        public override void Execute(UnitAIController in_AIController)
        {
            
            // Check if bee has been released meanwhile
            if (      m_TargetWorkerBee == null
                 || ( m_TargetWorkerBee != null && m_TargetWorkerBee.isCaged == false ) )
            {
                Finished();
                return;
            }

            m_AIController       = in_AIController;
            m_AIController.isIdle = false;
            m_AIController.unitData.resources.RemoveAllResources();

            GoToTarget();
        }

        public override void Update()
        {

        }
        
        public override void StopTask()
        {
            Finished();
        }

        private void GoToTarget()
        {
            // Go to the target tile            
            GoToHexTileState gotoState = m_AIController.gameObject.AddComponent<GoToHexTileState>();
            // The destination comes from the caged bee's coordinates when the walk starts and is
            // not read again.
            gotoState.SetTargetHexTile(Level.Instance().GetHexGrid().GetHexTile(m_TargetWorkerBee.coords));
            gotoState.OnStateFinished += OnTargetWorkerBeeReached;
            gotoState.OnStateExit     += OnStateExit;
            m_AIController.FSM.Clear();
            m_AIController.FSM.PushState( gotoState );
        }

        private void Finished()
        {
            // Each level is null-checked, so Finished does nothing harmful before a controller is
            // stored and can be called repeatedly.
            if ( m_AIController != null )
            {
                if ( m_AIController.FSM != null )
                {
                    if ( m_AIController.FSM.GetCurrentState() != null )
                    {
                        ( m_AIController.FSM.GetCurrentState() as UnitAIFSMState ).OnStateFinished -= OnTargetWorkerBeeReached;
                    }

                    m_AIController.FSM.Clear();
                }
                
                m_AIController.isIdle = true;
            }
        }

        private void OnStateExit(UnitAIFSMState in_State)
        {
            try
            {
                in_State.OnStateExit     -= OnStateExit;
                in_State.OnStateFinished -= OnTargetWorkerBeeReached;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnTargetWorkerBeeReached(UnitAIFSMState in_State)
        {
            try
            {
                in_State.OnStateFinished -= OnTargetWorkerBeeReached;
                // The walk state is popped first. Finished then clears whatever remains and marks
                // the controller idle.
                m_AIController.FSM.PopState();

                if (    m_TargetWorkerBee != null
                    &&  m_TargetWorkerBee.isCaged )
                {
                    m_TargetWorkerBee.ReleaseFromCage();
                    // Analytics tracking
                    string eventName = UnityAnalyticsIntegration.EVENT_CAGE_OPENED_WITH_BEE;
                    var eventParams = new Dictionary<string, object>
                    {
                        { UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_"+Level.Instance().CurrentLevelFile.levelNumber },
                    };
                    UnityAnalyticsIntegration.CustomEvent(eventName, eventParams);

                }
                Finished();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
