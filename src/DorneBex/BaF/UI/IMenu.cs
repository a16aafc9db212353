/*
 * Menu contract with enter, exit and per-update hooks, its MenuID, and flags for history,
 * exclusivity and closing when another menu opens.
 */
using UnityEngine;

namespace DorneBex.BaF.UI{
    public interface IMenu{
      void OnEnter();
      void OnExit();
      void OnUpdate();
      bool IsHistoryEnabled();
      MenuID GetID();
      bool IsExclusive();
      bool ShouldCloseIfOtherOpen();
    }
}
