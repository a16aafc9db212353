using UnityEngine;
using DorneBex.Utils.FSM;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units
{
    // TaskCommand is an absolutely internal class. Do not use it outside this class.
    public class UnitAIController : MonoBehaviour, IUnitAIController
    {
        public abstract class TaskCommand
        {
            public abstract void Execute(UnitAIController in_AIController);
            public abstract void StopTask();
            public abstract void Update();
        }


        // Internal class members
        protected internal StackFSM FSM;

        private IUnitMovementController m_MovementController;
        private UnitData m_UnitData;
        private Unit m_Unit;
        
        private TaskCommand m_CurrentTaskCommand = null;

        [SerializeField]
        private Animator m_Animator;

        // WorkerBee specific
        private bool m_IsIdle = true;

        private  void Awake()
        {
            // Get references of AI components
            FSM = this.GetComponent<StackFSM>();
            m_MovementController = transform.parent.GetComponentInChildren<UnitMovementController>();
            m_UnitData = transform.GetComponentInParent<UnitData>();
            m_Unit = transform.GetComponentInParent<Unit>();
        }
        
        private void Update()
        {
            if (m_CurrentTaskCommand != null)
            {
                m_CurrentTaskCommand.Update();
            }
        }

        public void DestroyStack()
        {
            FSM.DestroyStack();
        }

        public void Reset()
        {
            if (m_CurrentTaskCommand != null)
            {
                m_CurrentTaskCommand.StopTask();
            }
            m_CurrentTaskCommand = null;
        }

        // Public behaviour
        public UnitAIFSMState GetCurrentState()
        {
            return FSM.GetCurrentState() as UnitAIFSMState;
        }

        // At a time, the unit will work on one task until that task is completed.
        // This should be the basic goal - atleast Exploration - for now.
        // Once complete, this makes the unit idle...until more tasks arrive.
        // Task command will do all the phases of the task, one after the other, i.e.:
        // Walk, fight, roam, chase, and even idle.
        public void ExecuteTaskCommand(TaskCommand in_TaskCommand)
        {
            this.StopCurrentTaskCommand();
            m_CurrentTaskCommand = in_TaskCommand;
            in_TaskCommand.Execute(this);
        }

        // Stop the current task
        public void StopCurrentTaskCommand()
        {
            if (m_CurrentTaskCommand != null)
            {
                m_CurrentTaskCommand.StopTask();
            }
            m_CurrentTaskCommand = null;
        }

        public IUnitMovementController movementController
        {
            get { return m_MovementController; }
        }

        public UnitData unitData
        {
            get { return m_UnitData; }
        }

        public Unit unit
        {
            get { return m_Unit; }
        }

        public bool isIdle
        {
            get { return m_IsIdle; }
            set { m_IsIdle = value; }
        }
        
        public Animator animator
        {
            get { return m_Animator; }
        }
    }
}
