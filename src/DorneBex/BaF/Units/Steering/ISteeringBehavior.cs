/*
 * One weighted steering behaviour that writes into a shared SteeringOutput by reference, uses a
 * hex grid, and offers a debug colour and toggle.
 */
using UnityEngine;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Units.Steering{
  public interface ISteeringBehavior{
    void GetSteering(ref SteeringOutput in_SteeringOutput);
    float weight { get; }
    bool IsVisualDebuggingEnabled();
    UnityEngine.Color GetDebugColor();
    void SetHexGrid(HexGrid in_HexGrid);
  }
}
