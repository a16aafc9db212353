/*
 * Pushes a fresh component of state type T onto the unit's FSM, on top of what is running, without
 * clearing it. StopTask pops whichever state is on top at that moment.
 */
namespace DorneBex.BaF.Units
{
    public class SetStateTaskCommand<T> : UnitAIController.TaskCommand where T : UnitAIFSMState
    {
        private UnitAIController m_AIController;

        public SetStateTaskCommand()
        {

        }
        
        public override void Execute(UnitAIController in_AIController)
        {
            m_AIController              = in_AIController;
            UnitAIFSMState state = (UnitAIFSMState)in_AIController.gameObject.AddComponent<T>();
            in_AIController.FSM.PushState(state);
        }

        public override void Update()
        {
            
        }
        
        public override void StopTask()
        {
            m_AIController.FSM.PopState();
        }
    }
}
