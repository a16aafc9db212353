/*
 * Contract for a unit's AI. It exposes the movement controller, unit data, unit and animator, and
 * reports the current state-machine state. It runs or stops task commands, can be reset, and has a
 * settable idle flag.
 */
using UnityEngine;

using DorneBex.BaF.Config;

namespace DorneBex.BaF.Units{
  /// <summary>
  /// Interface that defines an agents AI controller.
  /// </summary>
  public interface IUnitAIController {
    IUnitMovementController movementController{ get; }
    UnitData unitData { get; }
    
    Unit unit { get; }
    UnitAIFSMState GetCurrentState();
    void ExecuteTaskCommand(UnitAIController.TaskCommand in_TaskCommand);
    void StopCurrentTaskCommand();
    void Reset();
    bool isIdle{ get; set; }
    Animator animator { get; }
  }
}
