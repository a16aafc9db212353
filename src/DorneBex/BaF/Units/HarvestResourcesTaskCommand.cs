/*
 * Drives a worker bee's harvest loop: it travels to a target hex, harvests into the bee's own
 * resources, flies back to the hive to deposit, then returns to that field or a nearby connected
 * field of the same type. Each leg is a UnitAIFSMState component pushed onto the controller's FSM.
 * That state's finished event calls back into this command, which pops the state and picks the
 * next leg. Update drives three one-second retry timers: one for a full hive, one for a blocked
 * field and one for an exhausted meadow. Execute must run first, because it stores the controller
 * that the other methods use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using DorneBex.BaF.Game;
using DorneBex.BaF.Config;
using DorneBex.BaF.UI;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class HarvestResourcesTaskCommand : UnitAIController.TaskCommand
    {
        /// <summary>
        /// The current field. It moves to other fields during the task, while m_HarvestTargetType
        /// keeps the type given at construction.
        /// </summary>
        private AxialCoords            m_HarvestTargetCoords;
        private HexTile.TileType       m_HarvestTargetType;
        private FieldResource.ResourceType m_ResourceType;
        private AxialCoords            m_HiveCoords;
        private HexGrid                m_HexGrid;
        /// <summary>
        /// The same-type, unblocked region around the current field, rebuilt on every FindNextField
        /// call.
        /// </summary>
        private HashSet<HexTile >      m_ConnectedTiles;
        private UnitAIController       m_AIController;
        /// <summary>
        /// Retry timers count down in Update. Zero means inactive, and any positive value schedules
        /// exactly one retry.
        /// </summary>
        private float                  m_RetryDeliveryTimer;
        private float                  m_RetryHarvestTimer;
        private float                  m_RetryNectarHarvestTimer;

        public HarvestResourcesTaskCommand(HexTile in_TargetTile)
        {
            // Only the tile's coordinates and type are kept. The tile itself is looked up again
            // through GetHarvestTargetTile whenever it is needed.
            m_HarvestTargetCoords     = in_TargetTile.coords;
            m_HarvestTargetType       = in_TargetTile.hexTileType;
            m_RetryDeliveryTimer      = 0;
            m_RetryHarvestTimer       = 0;
            m_RetryNectarHarvestTimer = 0;

            // The resource type is read once from the starting tile and kept when the target later
            // moves to other fields.
            UpdateResourceType();

            // Hive coordinates are cached here, so every delivery trip in this task heads to this
            // position.
            m_HiveCoords = BeeHive.Instance().coords;
            m_HexGrid    = Level.Instance().GetHexGrid();
            m_HexGrid.GetHexTile(m_HiveCoords);
        }

        public override void Execute(UnitAIController in_AIController)
        {
            // Storing the controller here is what the trips, Finished and the state callbacks rely
            // on.
            m_AIController       = in_AIController;
            m_AIController.isIdle = false;

            // Nothing is started when the target tile can no longer be found on the grid.
            if ( GetHarvestTargetTile() != null)
            {
                ChangeSkin();
                // Go towards harvest field
                GoToTargetTile();
            }
        }

        public override void Update()
        {
            // When a frame's Time.deltaTime takes a timer to zero or below, the timer is reset to
            // 0 and its retry runs once. A timer set to 1f fires after about one second of scaled
            // time, for example 60 frames at 60 fps.
            if (m_RetryHarvestTimer > 0)
            {
                m_RetryHarvestTimer -= Time.deltaTime;
                if (m_RetryHarvestTimer <= 0)
                {
                    m_RetryHarvestTimer = 0;
                    StartHarvest();
                }
            }

            if ( m_RetryDeliveryTimer > 0 )
            {
                m_RetryDeliveryTimer -= Time.deltaTime;
                if ( m_RetryDeliveryTimer <= 0 )
                {
                    m_RetryDeliveryTimer = 0;
                    DeliverResources();
                }
            }

            if (m_RetryNectarHarvestTimer > 0)
            {
                m_RetryNectarHarvestTimer -= Time.deltaTime;
                if (m_RetryNectarHarvestTimer <= 0)
                {
                    m_RetryNectarHarvestTimer = 0;
                    ResumeHarvest();
                }
            }
        }

        private void UpdateResourceType()
        {
            HexTile tile = GetHarvestTargetTile();
            if ( tile != null )
            {
                m_ResourceType = tile.resourceType;
            }
            else
            {
                m_ResourceType = FieldResource.ResourceType.None;
            }
        }

        private void ChangeSkin()
        {
            WorkerBeeSkinManager skinManager = m_AIController.unit.GetComponent<WorkerBeeSkinManager>();
            // A tile type without a case here leaves the bee's current skin unchanged.
            switch( m_HarvestTargetType )
            {
                case HexTile.TileType.Meadow:
                    skinManager.ChangeSkin(WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes.Nectar);
                    break;
                    
                case HexTile.TileType.Field:
                    skinManager.ChangeSkin(WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes.Pollen);
                    break;
                    
                case HexTile.TileType.Water:
                    skinManager.ChangeSkin(WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes.Water);
                    break;
                    
                case HexTile.TileType.HoneyDewForest:
                    skinManager.ChangeSkin(WorkerBeeSkinManager.BeeWorkerSkin.SkinTypes.HoneyDew);
                    break;
            }
        }
        
        public override void StopTask()
        {
            Finished();
        }

        private void GoToTargetTile()
        {
            // Each trip adds a new GoToHexTileState component and clears the FSM first, so the
            // trip is the only state. It then marks the tile selected and registers the harvest
            // with Level under the tile type; Finished reverses both.
            GoToHexTileState gotoState = m_AIController.gameObject.AddComponent<GoToHexTileState>();
            HexTile          hexTile   = GetHarvestTargetTile();
            gotoState.SetTargetHexTile(hexTile);
            gotoState.OnStateFinished += OnHarvestFieldReached;
            gotoState.OnStateExit     += OnStateExit;
            m_AIController.FSM.Clear();
            m_AIController.FSM.PushState( gotoState );
            hexTile.selected =  true;
            Level.Instance().RegisterHarvest(hexTile.hexTileType, m_AIController.unit);
        }

        private void GoToHive()
        {
            GoToHexTileState gotoState = m_AIController.gameObject.AddComponent<GoToHexTileState>();
            gotoState.SetTargetHexTile(m_HexGrid.GetHexTile(m_HiveCoords));
            // The hive trip sets an arrival radius of 1, while the field trip keeps the state's
            // default.
            gotoState.SetArrivalRadius(1);
            gotoState.OnStateFinished += OnHiveFieldReached;
            gotoState.OnStateExit     += OnStateExit;
            m_AIController.FSM.Clear();
            m_AIController.FSM.PushState( gotoState );
        }

        private void UpdateUnitResourceCapacities( HexTile in_HexTile )
        {
            // A null tile leaves the bee's capacities as they were.
            if ( in_HexTile != null )
            {               
                var resourceTypes = FieldResource.GetTypes();

                for (int i = 0; i < resourceTypes.Length; i++)
                {
                    var    resourceType = resourceTypes[i];
                    // Capacity per type is the tile's capacity times the yield per harvest. For
                    // pollen, the unlocked bonus percentage of that amount is added, rounded to a
                    // whole number. For example, a capacity of 6 with a percentage of 0.3 gives 6
                    // + round(1.8) = 8.
                    float  capacity     = in_HexTile.resources.GetResourceCapacity(resourceType) * GameParams.globalParameters.GetHarvestParameters(resourceType).resourceYieldPerHarvest;
                    if ( resourceTypes[i] == FieldResource.ResourceType.Pollen )
                    {
                        var pollenHarvestBonusData = DorneBex.BaF.Persistence.PersistenceManager.GetUnlockedPermanentUpgradeLevelData(Premium.PermanentUpgradeType.PollenHarvestBonus);
                        capacity += Mathf.RoundToInt(capacity * pollenHarvestBonusData.percentage);
                    }
                    
                    m_AIController.unitData.resources.SetResourceCapacity(resourceType, capacity);
                }
            }
        }

        private bool HasAvailableResources( HexTile in_HexTile )
        {
            bool result = false;
            if (in_HexTile != null && in_HexTile.resources != null)
            {
                // This checks the tile's own resource type, not m_ResourceType.
                result = in_HexTile.resources.HasAvailableResources(in_HexTile.resourceType);
            }
            return result;
        }

        private bool IsFieldBlocked( HexTile in_HexTile )
        {
            bool result = false;
            if ( in_HexTile != null )
            {
                result = Level.Instance().GetHexGrid().IsTileBlocked(in_HexTile.coords, BlockFlags.BLOCKED_BY_PESTICIDE);
            }
            return result;
        }

        private HexTile FindNextField()
        {
            // Recomputing the region first means tiles that became pesticide-blocked since the
            // last search are left out.
            FindConnectedTiles();
            
            HexTile currentField = Level.Instance().GetHexGrid().GetHexTile(m_HarvestTargetCoords);
            // No field is returned when the current tile is gone or has changed type.
            if (currentField != null && currentField.hexTileType == m_HarvestTargetType)
            {                
                // Find the closest field where resources are available                
                for (int radius = 1; radius <= 3; radius++)
                {
                    var neighbors = Level.Instance().GetHexGrid().GetHexTileRing(currentField.coords, radius);
                    // Shuffling makes the choice among equally distant candidates random.
                    neighbors.Shuffle<HexTile>();
                    for (int i = 0; i < neighbors.Count; i++)
                    {
                        var neighbor = neighbors[i];
                        // A candidate must belong to the connected region. A field cut off by
                        // another tile type or a blocked tile is skipped even when it lies within
                        // radius 3.
                        if ( neighbor != null && m_ConnectedTiles.Contains(neighbor) && HasAvailableResources(neighbor))
                        {
                            // Field found!
                            return neighbor;
                        }
                    }
                }
            }

            return null;
        }

        private void FindConnectedTiles()
        {
            m_ConnectedTiles = new HashSet<HexTile>();
            List<AxialCoords> connectedCoords = new List<AxialCoords>();
            FindConnectedCoords(m_HarvestTargetType, m_HarvestTargetCoords, ref connectedCoords);

            for (int i = 0; i < connectedCoords.Count; i++)
            {
                m_ConnectedTiles.Add(Level.Instance().GetHexGrid().GetHexTile(connectedCoords[i]));
            }
        }

        /// <summary>
        /// This is a recursive depth-first flood fill. The start coordinate is added
        /// unconditionally. Then each neighbour of the matching type that is not pesticide-blocked
        /// and not already listed is added and explored from. The list is shared by ref, so
        /// recursion depth can reach the size of the region.
        /// </summary>
        private void FindConnectedCoords(HexTile.TileType in_TileType, AxialCoords in_Coords, ref List<AxialCoords> in_ConnectedCoords)
        {
            if (in_ConnectedCoords.Count == 0)
            {
                in_ConnectedCoords.Add(in_Coords);
            }
            
            AxialCoords[] neighborCoords = AxialCoords.GetAllNeighborCoords(in_Coords);
            for (int i = 0; i < neighborCoords.Length; i++)
            {
                // Neighbours equal to AxialCoords.zero are skipped, so that coordinate never joins
                // the region through a neighbour.
                if (neighborCoords[i] != AxialCoords.zero)
                {
                    HexTile t = Level.Instance().GetHexGrid().GetHexTile(neighborCoords[i]);
                    
                    if ( t != null
                        && t.hexTileType == in_TileType
                        && IsFieldBlocked(t) == false
                        && !in_ConnectedCoords.Any(x => x.q == neighborCoords[i].q && x.r == neighborCoords[i].r) )
                    {
                        in_ConnectedCoords.Add((neighborCoords[i]));
                        FindConnectedCoords(in_TileType, neighborCoords[i], ref in_ConnectedCoords);
                    }
                }
            }
        }
        
        private void Finished()
        {
            // Finished reverses GoToTargetTile. It deselects the tile, deregisters the harvest,
            // detaches the finish handlers from the running state, empties the FSM and marks the
            // controller idle.
            HexTile hexTile = GetHarvestTargetTile();
            if ( hexTile != null )
            {
                hexTile.selected = false;
            }

            Level.Instance().DeregisterHarvest(m_HarvestTargetType, m_AIController.unit);
            
            (m_AIController.FSM.GetCurrentState() as UnitAIFSMState).OnStateFinished -= OnHiveFieldReached;
            (m_AIController.FSM.GetCurrentState() as UnitAIFSMState).OnStateFinished -= OnHarvestFieldFinished;
            (m_AIController.FSM.GetCurrentState() as UnitAIFSMState).OnStateFinished -= OnHarvestFieldReached;
            m_AIController.FSM.Clear();
            m_AIController.isIdle = true;
        }

        /// <summary>
        /// Resources are deposited only while the hive's remaining capacity for this type is at
        /// least 1. If that check fails, or part of the load stays on the bee, delivery is retried
        /// every second through m_RetryDeliveryTimer.
        /// </summary>
        private void DeliverResources()
        {
            float availableResource = m_AIController.unitData.resources.GetAvailableResources(m_ResourceType);
            if ( availableResource > 0 )
            {
                float capacity = Level.Instance().GetResources().GetRemainingResourceCapacity(m_ResourceType);
                if (capacity >= 1 )
                {
                    // The whole container is handed over, and the returned package tells how much
                    // of this type the hive accepted.
                    ResourcePackage resourcesDeposited = Level.Instance().BeeTransferHarvestedResources(m_AIController.unit as WorkerBee, m_AIController.unitData.resources);
                    var deposited = resourcesDeposited.GetResource(m_ResourceType);
                    if (deposited > 0)
                    {
                        var resourceTypeData = GameParams.globalParameters.GetHarvestParameters(m_ResourceType);
                        // Without harvest parameters for the type, the floating text falls back to
                        // white with a black outline.
                        Color color = resourceTypeData != null ? resourceTypeData.color : new Color(1, 1, 1, 1);
                        Color outlineColor = resourceTypeData != null ? resourceTypeData.outlineColor : new Color(0, 0, 0, 1);
                        
                        // The text shows the deposited amount truncated to an int, so 2.7 appears
                        // as "+2".
                        GUIManager.Instance().CreateBlimp(m_HexGrid.GetHexTile(m_HiveCoords).transform.position,
                            "+" + (int)resourcesDeposited.GetResource(m_ResourceType),
                            color,
                            outlineColor);
                    }

                    availableResource = m_AIController.unitData.resources.GetAvailableResources(m_ResourceType);
                    if ( availableResource > 0 )
                    {
                        m_RetryDeliveryTimer = 1f;
                    }
                    else
                    {
                        // Resume harvest
                        ResumeHarvest();
                    }
                    
                }
                else
                {
                    m_RetryDeliveryTimer = 1f;                    
                }
            }
            else
            {
                // We don't have any resources to deliver, get back to harvest
                ResumeHarvest();
            }
        }

        private void StartHarvest()
        {
            // Clearing the nectar timer stops a pending ResumeHarvest from also firing once
            // harvesting is under way again.
            m_RetryNectarHarvestTimer = 0;

            HexTile harvestTile = GetHarvestTargetTile();
            
            // Is field still blocked, then stop harvesting. Try next.
            if ( IsFieldBlocked(harvestTile) == false
                && HasAvailableResources(harvestTile))
            {
                // Any HoneyDewFog on the tile is turned off before harvesting starts.
                HoneyDewFog hdFog = harvestTile.GetComponent<HoneyDewFog>();
                if (hdFog != null)
                {
                    hdFog.DisableFog();
                }

                // Rinse and repeat!
                UpdateUnitResourceCapacities(harvestTile);
                // The harvest state is pushed without clearing, on top of whatever remains after
                // OnHarvestFieldReached popped the trip state.
                HarvestResourcesState harvestState = m_AIController.gameObject.AddComponent<HarvestResourcesState>();
                harvestState.targetTile   = harvestTile;
            
                harvestState.OnStateFinished += OnHarvestFieldFinished;
                harvestState.OnStateExit     += OnStateExit;

                m_AIController.FSM.PushState( harvestState );
            }
            else
            {
                // Find the next available field
                HexTile nextField = FindNextField();
                // A new field moves the target coordinates and starts another trip, with the same
                // harvest type.
                if ( nextField != null )
                {
                    m_HarvestTargetCoords = nextField.coords;
                    GoToTargetTile();    
                }
                else
                {
                    // Check if field is blocked, eventually continue harvesting when available again
                    if ( IsFieldBlocked(harvestTile))
                    {
                        m_RetryHarvestTimer = 1f;
                    }    
                    else
                    {
                        GoToHive();
                    }
                }
            }
        }

        private void ResumeHarvest()
        {
            // The current field is preferred while it still has resources. Only an empty field is
            // deselected and replaced through FindNextField.
            HexTile harvestTile = GetHarvestTargetTile();
            HexTile nextField = harvestTile;
            if (HasAvailableResources(harvestTile) == false)
            {
                // No more resources of this type, unregister from harvest
                harvestTile.selected = false;
                nextField = FindNextField(); // Try to find next field with resources
            }
            
            if ( nextField != null )
            {
                m_HarvestTargetCoords = nextField.coords;
                GoToTargetTile();
            }
            else
            {
                // With no field left, meadow harvesting keeps polling every second through the
                // nectar timer, while other tile types end the task.
                if ( m_HarvestTargetType == HexTile.TileType.Meadow )
                {
                    m_RetryNectarHarvestTimer = 1f;
                }
                else
                {
                    Finished();                        
                }
            }
        }

        private HexTile GetHarvestTargetTile()
        {
            return Level.Instance().GetHexGrid().GetHexTile(m_HarvestTargetCoords);
        }

        /// <summary>
        /// Detaching the handlers when a state exits keeps a state removed by FSM.Clear from
        /// calling back into this command later.
        /// </summary>
        private void OnStateExit(UnitAIFSMState in_State)
        {
            in_State.OnStateExit     -= OnStateExit;
            in_State.OnStateFinished -= OnHarvestFieldFinished;
            in_State.OnStateFinished -= OnHarvestFieldReached;
        }

        private void OnHarvestFieldReached(UnitAIFSMState in_State)
        {
            // Each callback removes itself and pops its own state before choosing the next leg.
            // Exceptions go to ExceptionHandler instead of escaping from the state's Finish call.
            try
            {
                in_State.OnStateFinished -= OnHarvestFieldReached;
                m_AIController.FSM.PopState();

                StartHarvest();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnHiveFieldReached(UnitAIFSMState in_State)
        {
            try
            {
                in_State.OnStateFinished -= OnHiveFieldReached;
                m_AIController.FSM.PopState();

                DeliverResources();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private void OnHarvestFieldFinished(UnitAIFSMState in_State)
        {
            try
            {
                in_State.OnStateFinished -= OnHarvestFieldFinished;
                m_AIController.FSM.PopState();

                // A bee carrying nothing, with another field nearby, resumes harvesting without a
                // hive trip. A bee carrying anything, or with no next field found, goes to
                // deliver.
                float availableResources = m_AIController.unit.GetComponent<ResourceContainer>().GetAvailableResources(m_ResourceType);
                if ( availableResources <= 0 && FindNextField() != null)
                {
                    // Resume harvest
                    ResumeHarvest();
                }
                else
                {
                    GoToHive();
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
