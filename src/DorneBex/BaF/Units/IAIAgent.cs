/*
 * Gives access to an agent's movement controller and AI controller.
 */
using UnityEngine;


namespace DorneBex.BaF.Units{
  public interface IAIAgent{
    IUnitMovementController GetMovementController();
    IUnitAIController GetAIController();
  }
}
