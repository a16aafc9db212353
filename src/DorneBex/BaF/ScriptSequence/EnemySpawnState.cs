/*
 * Waits for the enemy waves of one encounter to be spawned and then destroyed, and exposes the
 * result through a static flag. On entry it finds every EnemySpawner in the scene, subscribes to
 * its unit and wave events and starts it with the serialized wave config. Spawned units raise
 * m_EnemyCount and destroyed ones lower it. Once each spawner has reported its wave and the count
 * is back to zero, m_Finished turns true. The last entered instance is stored statically so other
 * code can query it through LastEnemySpawnStateDefeated or Instance.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class EnemySpawnState : BaseState
    {
        /// <summary>
        /// Set on each OnStateEnter, so it points at the last entered spawn state and keeps
        /// pointing there after that state exits.
        /// </summary>
        static EnemySpawnState g_Instance;

        [SerializeField]
        WaveConfig m_WaveConfig;
        /// <summary>
        /// Live enemies counted from spawn events. The state can only finish at zero once
        /// m_AllEnemysSpawned is set, which happens after every spawner has signalled its wave.
        /// </summary>
        int m_EnemyCount;
        bool m_AllEnemysSpawned = false;
        int m_WavesSpawned = 0;

        EnemySpawner[] m_Spawner = null;

        bool m_Finished = false;

        WaveLogic m_WaveLogic;

        public EnemySpawnState() { }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            g_Instance = this;
            // All progress is reset on each entry, since the same state object can be entered
            // again.
            m_AllEnemysSpawned = false;
            m_Finished = false;
            m_WavesSpawned = 0;
            m_EnemyCount = 0;
            m_Spawner = UnityEngine.Object.FindObjectsOfType<EnemySpawner>();

            // Handlers are attached before StartSpawning, so any unit spawned within that call is
            // already counted.
            for (int i = 0; i < m_Spawner.Length; ++i)
            {
                m_Spawner[i].OnUnitSpawned += OnUnitSpawned;
                m_Spawner[i].OnWaveSpawned += OnWaveSpawned;
                m_Spawner[i].StartSpawning(m_WaveConfig);
            }

        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            NextState();
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        public static bool LastEnemySpawnStateDefeated()
        {
            // Returns false until some EnemySpawnState has been entered.
            if (g_Instance == null)
            {
                return false;
            }
            return g_Instance.m_Finished;
        }

        public static EnemySpawnState Instance()
        {
            return g_Instance;
        }

        void OnAllWavesDefeated()
        {
            try
            {
                m_WaveLogic.OnAllWavesDefeated -= OnAllWavesDefeated;
                m_Finished = true;
            }
            catch (System.Exception ex)
            {
                Utils.ExceptionHandler.HandleException(ex);
            }
        }

        public void OnUnitSpawned(MobileUnit in_Unit, EnemySpawner in_Spawner)
        {
            try
            {
                m_EnemyCount++;
                // Removing before adding keeps a single subscription even if the same unit is
                // reported twice, though the count still rises on each report.
                in_Unit.OnUnitDestroyed -= OnUnitDestroyed;
                in_Unit.OnUnitDestroyed += OnUnitDestroyed;
            }
            catch (System.Exception ex)
            {
                Utils.ExceptionHandler.HandleException(ex);
            }
        }

        public void OnUnitDestroyed(DorneBex.BaF.Units.Unit in_Unit)
        {
            try
            {
                // Unsubscribing first means a unit counts down at most once through this handler.
                in_Unit.OnUnitDestroyed -= OnUnitDestroyed;
                --m_EnemyCount;
                // Example with two spawners: both report their wave, so m_WavesSpawned is 2 and
                // spawning is complete. Destroying the last of their units brings the count to 0
                // and sets m_Finished.
                if (m_AllEnemysSpawned && m_EnemyCount == 0)
                {
                    m_Finished = true;
                }
            }
            catch (System.Exception ex)
            {
                Utils.ExceptionHandler.HandleException(ex);
            }
        }

        public void OnWaveSpawned(EnemySpawner in_Spawner)
        {
            try
            {
                // After its wave, a spawner's further unit events are no longer counted.
                in_Spawner.OnWaveSpawned -= OnWaveSpawned;
                in_Spawner.OnUnitSpawned -= OnUnitSpawned;
                ++m_WavesSpawned;
                // Completion is reached when the number of wave reports reaches the spawner count.
                // With no spawners found, no report arrives and this never runs.
                if (m_Spawner == null || m_WavesSpawned >= m_Spawner.Length)
                {
                    m_AllEnemysSpawned = true;
                }
            }
            catch (System.Exception ex)
            {
                Utils.ExceptionHandler.HandleException(ex);
            }
        }

    }
}
