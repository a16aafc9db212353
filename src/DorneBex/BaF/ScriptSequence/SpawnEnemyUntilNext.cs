/*
 * Starts enemy waves from every EnemySpawner in the scene when the animator state is entered. It
 * restarts the same WaveConfig after each wave is cleared, until the state exits. Spawner events
 * feed a live enemy count: OnUnitSpawned raises it and subscribes to the unit's destruction,
 * OnUnitDestroyed lowers it, and OnWaveSpawned marks the wave as fully spawned. A new wave starts
 * only when the wave is fully spawned and the count is back at zero. OnStateExit stops all
 * spawners and detaches the handlers.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class SpawnEnemyUntilNext : BaseState
    {
        [SerializeField]
        private WaveConfig m_WaveConfig;
        private int m_EnemyCount;
        private EnemySpawner[] m_Spawner;
        private WaveLogic m_WaveLogic;

        /// <summary>
        /// True between waves; SpawnWave starts a wave only while this is true, and the flag stays
        /// false until some spawner reports OnWaveSpawned.
        /// </summary>
        private bool m_AllEnemysSpawned = true;

        /// <summary>
        /// Cleared on exit so that destruction events arriving later can no longer start a wave.
        /// </summary>
        private bool m_IsActive = true;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            m_EnemyCount = 0;
            // The spawner list is read once per entry, so spawners created afterwards take no
            // part.
            m_Spawner = FindObjectsOfType<EnemySpawner>();
            SpawnWave(m_WaveConfig);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // NextState is called on every update; spawning is stopped only in OnStateExit, not
            // here.
            NextState();
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            // Setting the count to int.MaxValue keeps the zero check in OnUnitDestroyed from
            // firing for enemies that are still alive.
            m_EnemyCount = int.MaxValue;
            m_IsActive = false;

            for (int i = 0; i < m_Spawner.Length; i++)
            {
                // Spawners destroyed since entry compare equal to null in Unity and are skipped.
                if (m_Spawner[i] == null)
                    continue;
                m_Spawner[i].StopSpawning();
                m_Spawner[i].OnUnitSpawned -= OnUnitSpawned;
                m_Spawner[i].OnWaveSpawned -= OnWaveSpawned;
            }
        }

        private void SpawnWave(WaveConfig in_Config)
        {
            if (!m_AllEnemysSpawned || !m_IsActive)
            {
                return;
            }
            m_AllEnemysSpawned = false;
            for (int i = 0; i < m_Spawner.Length; i++)
            {
                // Removing before adding keeps each handler attached at most once, even though
                // SpawnWave runs again for every wave.
                m_Spawner[i].OnUnitSpawned -= OnUnitSpawned;
                m_Spawner[i].OnUnitSpawned += OnUnitSpawned;
                m_Spawner[i].OnWaveSpawned -= OnWaveSpawned;
                m_Spawner[i].OnWaveSpawned += OnWaveSpawned;
                m_Spawner[i].StartSpawning(m_WaveConfig);
            }
        }

        private void OnAllWavesDefeated()
        {
            try
            {
                m_WaveLogic.OnAllWavesDefeated -= OnAllWavesDefeated;
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public void OnUnitSpawned(MobileUnit in_Unit, EnemySpawner in_Spawner)
        {
            try
            {
                m_EnemyCount++;

                // Remove-then-add keeps at most one OnUnitDestroyed subscription per unit.
                in_Unit.OnUnitDestroyed -= OnUnitDestroyed;
                in_Unit.OnUnitDestroyed += OnUnitDestroyed;
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public void OnUnitDestroyed(Unit in_Unit)
        {
            try
            {
                // Unsubscribes first so that one unit cannot lower the count twice.
                in_Unit.OnUnitDestroyed -= OnUnitDestroyed;
                m_EnemyCount--;

                // Example: with four enemies spawned and the wave reported complete, the fourth
                // destruction brings the count to zero and the next wave starts.
                if (m_AllEnemysSpawned && m_EnemyCount == 0)
                {
                    SpawnWave(m_WaveConfig);
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public void OnWaveSpawned(EnemySpawner in_Spawner)
        {
            try
            {
                // Any single spawner finishing its wave sets the flag; its handlers are detached
                // here and attached again by the next SpawnWave.
                in_Spawner.OnWaveSpawned -= OnWaveSpawned;
                in_Spawner.OnUnitSpawned -= OnUnitSpawned;
                m_AllEnemysSpawned = true;
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
