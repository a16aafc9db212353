/*
 * Hooks a pooled object receives when it is spawned and despawned.
 */
using UnityEngine;


namespace DorneBex.Utils{
  public interface IPooledObject{
    void OnSpawn();
    void OnDespawn();
  }
}
