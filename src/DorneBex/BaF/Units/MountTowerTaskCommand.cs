/*
 * Sends a worker bee to a tower's tile and, on arrival, mounts it on that tower. The bee drops its
 * carried resources and takes the tower skin. A GoToHexTileState pushed onto a cleared FSM then
 * walks it to the tile, which stays selected meanwhile. Selling the tower ends the task. Upgrading
 * it moves the subscriptions to the replacement tower, so mounting targets the new unit. Finished
 * releases the tile, unhooks the tower events, clears the FSM and marks the controller idle.
 */
using System;
using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;
using DorneBex.BaF.Hex;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
    public class MountTowerTaskCommand : UnitAIController.TaskCommand
    {
        private HexTile                m_TargetTile;
        private Tower                  m_TargetTower;
        private FieldResource.ResourceType m_ResourceType;
        private HexTile                m_HiveTile;
        private HashSet<HexTile >      m_ConnectedTiles;
        private UnitAIController       m_AIController;

        public MountTowerTaskCommand(Tower in_TargetTower)
        {
            m_TargetTower = in_TargetTower;
            // Tower events are subscribed at construction, so a sale or upgrade is seen even
            // before Execute runs.
            m_TargetTower.OnUnitSold    -= OnTowerSold;
            m_TargetTower.OnUnitSold    += OnTowerSold;
            m_TargetTower.OnUnitUpgrade -= OnTowerUpgraded;
            m_TargetTower.OnUnitUpgrade += OnTowerUpgraded;

            if ( m_TargetTower != null )
            {
                // The tile is looked up once from the tower's coordinates and is not updated when
                // the tower is upgraded.
                m_TargetTile = Level.Instance().GetHexGrid().GetHexTile(m_TargetTower.coords);
            }
        }

        public override void Execute(UnitAIController in_AIController)
        {
            m_AIController       = in_AIController;
            m_AIController.isIdle = false;
            // Resources carried from earlier tasks are discarded, not delivered.
            m_AIController.unitData.resources.RemoveAllResources();

            // Change to tower skin
            WorkerBeeSkinManager skinManager = m_AIController.unit.GetComponent<WorkerBeeSkinManager>();
            skinManager.ChangeSkin(WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes.Tower);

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
            // If the tower's tile could not be found, no state is pushed.
            if ( m_TargetTile != null )
            {
                GoToHexTileState gotoState = m_AIController.gameObject.AddComponent<GoToHexTileState>();
                gotoState.SetTargetHexTile(m_TargetTile);
                gotoState.OnStateFinished += OnTowerReached;
                gotoState.OnStateExit     += OnStateExit;
                m_AIController.FSM.Clear();
                m_AIController.FSM.PushState( gotoState );
                m_TargetTile.selected =  true;    
            }
        }

        private void Finished()
        {
            if ( m_TargetTile != null )
            {
                m_TargetTile.selected = false;
            }

            if ( m_TargetTower != null )
            {
                m_TargetTower.OnUnitSold -= OnTowerSold;
                m_TargetTower.OnUnitUpgrade -= OnTowerUpgraded;
            }
            
            // Nulling both fields makes later Finished calls skip the tile and tower steps, so
            // Finished can run more than once.
            m_TargetTile = null;
            m_TargetTower = null;
            
            // A sale before Execute reaches Finished with no stored controller, and this check
            // skips the FSM steps.
            if ( m_AIController != null )
            {
                (m_AIController.FSM.GetCurrentState() as UnitAIFSMState).OnStateFinished -= OnTowerReached;
                m_AIController.FSM.Clear();
            
                m_AIController.isIdle = true;
            }
        }

        private void OnStateExit(UnitAIFSMState in_State)
        {
            try
            {
                in_State.OnStateExit     -= OnStateExit;
                in_State.OnStateFinished -= OnTowerReached;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnTileActionCancel(HexTile in_HexTile)
        {
            try
            {
                Finished();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnTowerReached(UnitAIFSMState in_State)
        {
            try
            {
                in_State.OnStateFinished -= OnTowerReached;
                
                // The bee is mounted first, and Finished then clears the FSM and sets the
                // controller idle.
                m_TargetTower.MountWorkerBee(m_AIController.unit as MobileUnit);
                Finished();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnTowerUpgraded(Unit in_Unit, Unit in_NewUnit)
        {
            try
            {
                // Only events from the targeted tower are handled. If the new unit is not a Tower,
                // m_TargetTower becomes null and arrival has no tower to mount on.
                if (in_Unit == m_TargetTower)
                {
                    m_TargetTower.OnUnitSold    -= OnTowerSold;
                    m_TargetTower.OnUnitUpgrade -= OnTowerUpgraded;
                    m_TargetTower = in_NewUnit as Tower;
                    if ( m_TargetTower != null )
                    {
                        m_TargetTower.OnUnitSold    += OnTowerSold;
                        m_TargetTower.OnUnitUpgrade += OnTowerUpgraded;
                    }
                }
            }
            catch (Exception e )
            {
                ExceptionHandler.HandleException(e);
            }
        }
        
        private void OnTowerSold(Unit in_Unit)
        {
            try
            {
                Finished();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
