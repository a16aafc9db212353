/*
 * Waits until a set number of enemy buildings have been destroyed. It then either advances the
 * sequence or, as a branch state, fires a named trigger on the script sequence. The handler is
 * subscribed to the static destruction event on enter and removed on exit, so only destructions
 * during the state are counted.
 */
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.ScriptSequence
{
    public class WaitUntilEnemyBuildingDestroyed : BaseState
    {
        [SerializeField]
        private bool m_IsBranchState;
        [SerializeField]
        private string m_BranchTrigger;
        [SerializeField]
        private int m_BuildingCount = 1;

        public WaitUntilEnemyBuildingDestroyed()
        {
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            m_IsInteruptable = true;
            // Removing the handler before adding it keeps a single subscription if the state is
            // entered again without a matching exit.
            EnemyBuilding.OnEnemyBuildingDestroyed -= HandleEnemyBuildingDestroyed;
            EnemyBuilding.OnEnemyBuildingDestroyed += HandleEnemyBuildingDestroyed;
            EnemyBuilding[] buildings = GameObject.FindObjectsOfType<EnemyBuilding>();
            // The target is clamped to the buildings present: asking for 3 with only 2 on the map
            // finishes after 2. With none present the count becomes 0, and the first later
            // destruction takes it to -1, which still passes the test below.
            m_BuildingCount = Mathf.Min(m_BuildingCount,buildings.Length);
        }


        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            if (m_IsBranchState == false)
                return;
            NextState();

        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            EnemyBuilding.OnEnemyBuildingDestroyed -= HandleEnemyBuildingDestroyed;
        }

        void HandleEnemyBuildingDestroyed(EnemyBuilding in_Building)
        {
            // Each destruction counts once, whichever building it was.
            m_BuildingCount--;
            if (m_BuildingCount > 0)
                return;
            if (m_IsBranchState == false)
                NextState();
            else
                m_ScriptSequence.SetTrigger(m_BranchTrigger);

        }
    }
}
