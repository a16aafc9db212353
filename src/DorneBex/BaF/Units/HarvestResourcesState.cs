/*
 * Harvest state for a worker bee on a tile. OnEnter maps the tile type to a resource and works out
 * a harvest time from global parameters, a permanent speed upgrade and an infection slowdown. It
 * then starts a coroutine and plays Collect. The coroutine checks the tile ten times over that
 * time and ends early if the resource runs out; otherwise it moves the tile's resources into the
 * bee's unit data and finishes. targetTile must be set before entering.
 */
using UnityEngine;
using System.Collections;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Config;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.Units
{
    public class HarvestResourcesState : UnitAIFSMState
    {
        HexTile m_TargetTile;
        FieldResource.ResourceType m_ResourceType;
        
        /// <summary>
        /// Write-only: callers set the tile before the state is entered.
        /// </summary>
        public HexTile targetTile { set { m_TargetTile = value; } }
        
        public HarvestResourcesState()
            : base()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();

            switch(m_TargetTile.hexTileType)
            {
                case HexTile.TileType.Meadow: m_ResourceType = FieldResource.ResourceType.Nectar; break;
                case HexTile.TileType.Field: m_ResourceType = FieldResource.ResourceType.Pollen; break;
                case HexTile.TileType.Water: m_ResourceType = FieldResource.ResourceType.Water; break;
                case HexTile.TileType.HoneyDewForest: m_ResourceType = FieldResource.ResourceType.HoneyDew; break;
                // Any tile type not listed falls back to nectar.
                default: m_ResourceType = FieldResource.ResourceType.Nectar; break;
            }
            
            float harvestTime = GameParams.globalParameters.GetHarvestParameters(m_ResourceType).harvestTime;

            PermanentUpgradeItem.UpgradeLevelData upgradeData = PersistenceManager.GetUnlockedPermanentUpgradeLevelData(PermanentUpgradeType.BeeHarvestSpeed);
            // The upgrade percentage works as a fraction of the time: 0.25 turns a 10 s harvest
            // into 7.5 s.
            harvestTime -= harvestTime * upgradeData.percentage;

            //If the Bee is infected, it harvests much slower...
            if ((m_AIController.unit as WorkerBee).isInfected)
            {
                float slowDownFactor = GameParams.unitDB.GetEnemyUnitData(UnitManager.UnitType.Enemy_InfestedBee).GetCustomAttribute(CustomAttribute.AttributeType.SlowDownFactor).floatValue;
                // Dividing by a factor below 1 lengthens the harvest: a factor of 0.5 turns 7.5 s
                // into 15 s.
                harvestTime /= slowDownFactor;
            }
            
            StartCoroutine(Harvest(harvestTime));
            m_AIController.animator.ResetTrigger("Idle");
            m_AIController.animator.ResetTrigger("Collect");
            m_AIController.animator.ResetTrigger("Fly");
            m_AIController.animator.SetTrigger("Collect");
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnExit()
        {
            base.OnExit();
            m_AIController.animator.ResetTrigger("Idle");
            m_AIController.animator.ResetTrigger("Collect");
            m_AIController.animator.ResetTrigger("Fly");
            // Stops the harvest coroutine, so a bee that leaves early collects nothing.
            StopAllCoroutines();
        }

        IEnumerator Harvest(float in_HarvestTime)
        {
            // Ten equal waits: a 15 s harvest waits 1.5 s before each availability check.
            for (int i = 0; i < 10; ++i)
            {
                yield return new WaitForSeconds(in_HarvestTime / 10.0f);
                if (!m_TargetTile.resources.HasAvailableResources(m_ResourceType))
                {
                    Finish();
                    yield return true;
                }
            }

            // Collection happens only after all ten waits, into the unit data's resource store.
            m_TargetTile.HarvestResources(m_AIController.unitData.resources);
            Finish();
        }

        void HarvestResource(HexTile in_Tile, FieldResource.ResourceType in_ResourceType)
        {
            m_AIController.unitData.resources.TransferResources(in_Tile.resources, in_ResourceType);
        }
    }
}
