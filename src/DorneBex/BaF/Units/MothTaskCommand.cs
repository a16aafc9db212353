/*
 * Moth behaviour: it pushes a MothState to head for the hive. If that state reports no path, the
 * moth switches to random flight until any building is deregistered, then tries the hive again.
 * Handlers are removed before being added, so each is subscribed at most once per event. StopTask
 * detaches every subscription and also runs when the unit is destroyed.
 */
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class MothTaskCommand : UnitAIController.TaskCommand
    {
        private UnitAIController m_Controller;
        private MothState m_MothState;
        private RandomMovementState m_RndMoveState;

        public MothTaskCommand()
        {
        }

        public override void Execute(UnitAIController in_AIController)
        {
            m_Controller         = in_AIController;
            m_Controller.unit.OnUnitDestroyed -= HandleUnitDestroyed;
            m_Controller.unit.OnUnitDestroyed += HandleUnitDestroyed;

            GoToHive();
        }

        public override void StopTask()
        {
            if (m_MothState != null)
            {
                m_MothState.OnNoPathFound -= HandleNoPathFound;
            }

            if (m_Controller)
            {
                m_Controller.unit.OnUnitDestroyed -= HandleUnitDestroyed;
            }
            UnitManager.OnBuildingDeregistered -= HandleBuildingDeregister;
        }

        public override void Update()
        {
        }

        private void GoToHive()
        {
            // A new MothState component is added on each attempt. The FSM is cleared before the
            // push, so it becomes the only state.
            m_MothState = m_Controller.gameObject.AddComponent<MothState>();
            m_MothState.OnNoPathFound -= HandleNoPathFound;
            m_MothState.OnNoPathFound += HandleNoPathFound;

            m_Controller.FSM.Clear();
            m_Controller.FSM.PushState( m_MothState );
        }

        private void RandomFly()
        {
            m_RndMoveState = m_Controller.gameObject.AddComponent<RandomMovementState>();
            UnitManager.OnBuildingDeregistered -= HandleBuildingDeregister;
            UnitManager.OnBuildingDeregistered += HandleBuildingDeregister;
            
            m_Controller.FSM.Clear();
            m_Controller.FSM.PushState(m_RndMoveState);
        }
        private void HandleBuildingDeregister(Building in_Building)
        {
            // The handler unsubscribes itself, so one deregistration triggers one hive attempt. A
            // later no-path report subscribes again through RandomFly.
            UnitManager.OnBuildingDeregistered -= HandleBuildingDeregister;
            GoToHive();
        }

        private void HandleNoPathFound()
        {
            m_MothState.OnNoPathFound -= HandleNoPathFound;
            RandomFly();
        }
        
        private void HandleUnitDestroyed(Unit in_Unit)
        {
           StopTask();
        }
    }
}
