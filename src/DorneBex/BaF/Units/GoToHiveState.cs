/*
 * Sends a worker bee to the hive by setting the movement controller's target position. On the
 * controller's arrival event it notifies the WorkerBee, clears the controller's subscriptions,
 * passes the carried resources to the level and pops itself. The unit must carry a WorkerBee
 * component, which OnEnter and OnExit both look up.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
    public class GoToHiveState : UnitAIFSMState
    {
        public delegate void DelegateOnHiveArrived();
        public event DelegateOnHiveArrived OnHiveArrived;
        
        public GoToHiveState()
            : base()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Remove-then-add keeps a single subscription of the bee's handler across re-entries.
            OnHiveArrived -= m_AIController.unit.GetComponent<WorkerBee>().OnHiveArrived;
            OnHiveArrived += m_AIController.unit.GetComponent<WorkerBee>().OnHiveArrived;

            m_AIController.movementController.OnArrivedAtTarget -= OnArrivedAtHive;
            m_AIController.movementController.OnArrivedAtTarget += OnArrivedAtHive;
            m_AIController.movementController.targetPosition = BeeHive.Instance().transform.position;
        }
        
        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnExit()
        {
            OnHiveArrived -= m_AIController.unit.GetComponent<WorkerBee>().OnHiveArrived;
            m_AIController.movementController.OnArrivedAtTarget -= OnArrivedAtHive;
            
            base.OnExit();
        }

        void OnArrivedAtHive()
        {
            try
            {
                if (OnHiveArrived != null)
                    OnHiveArrived();

                // Subscriptions are cleared before the transfer and before PopState, so the next
                // state starts from a controller with none from here.
                m_AIController.movementController.ClearEventSubscriptions();
                // The unit must be a WorkerBee; the resources handed over are those held on its
                // unit data.
                Level.Instance().BeeTransferHarvestedResources(m_AIController.unit as WorkerBee, m_AIController.unitData.resources);
                m_FSM.PopState();
            }
            catch (System.Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }
    }
}
