/*
 * Sends every worker bee to one configured hex tile. During entry it calls DemountWorkerBee on
 * each Tower in the scene, then gives each worker bee a GoToTileTaskCommand for the tile at
 * m_Coords, then calls NextState.
 */
using System.Collections.Generic;
using DorneBex.BaF.Game;
using DorneBex.Utils;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;
using UnityEngine;


namespace DorneBex.BaF.ScriptSequence
{
    public class MoveAllBeesToHextile : BaseState
    {

        [SerializeField]
        private AxialCoords m_Coords;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            Tower[] towers = FindObjectsOfType<Tower>();
            foreach (Tower tower in towers)
            {
                tower.DemountWorkerBee(new AxialCoords(), true);
            }


            List<Unit> bees = UnitManager.Instance().GetUnitsOfType(UnitManager.UnitType.WorkerBee);
            HexTile targetTile = Level.Instance().GetHexGrid().GetHexTile(m_Coords);
            // Each unit returned for WorkerBee must be a MobileUnit; otherwise the as cast gives
            // null and the AIController access throws.
            foreach (Unit BeeUnit in bees)
            {
                (BeeUnit as MobileUnit).AIController.ExecuteTaskCommand(new GoToTileTaskCommand(targetTile));
            }

            NextState();
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }
    }
}
