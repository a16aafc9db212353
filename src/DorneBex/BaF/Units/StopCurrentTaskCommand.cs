/*
 * Pops the top state of the unit's FSM when executed. It has no per-frame work and nothing to
 * undo.
 */
namespace DorneBex.BaF.Units
{
    public class StopCurrentTaskCommand : UnitAIController.TaskCommand
    {
        public StopCurrentTaskCommand()
        {
            
        }
        
        public override void Execute(UnitAIController in_AIController)
        {
            in_AIController.FSM.PopState();
        }

        public override void Update()
        {
            
        }
        
        public override void StopTask()
        {
        }
    }
}
