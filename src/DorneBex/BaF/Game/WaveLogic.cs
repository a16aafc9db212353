/*
 * Runs a level's enemy waves in order. The constructor builds one wave indicator per available
 * spawner and prepares the first wave, which starts a countdown from the wave's delay and collects
 * the spawners its subwaves name. Each call to Update lowers that countdown, and at zero the
 * collected spawners are subscribed to and told to spawn the wave's config. Spawners then report
 * each spawned unit, which raises the alive count, and the end of their spawning, which drops them
 * from the active list; destroyed enemies lower the count. When the active list and the count both
 * reach zero, the index advances and either the next wave is prepared or the all-defeated event is
 * raised.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DorneBex.BaF.UI;
using DorneBex.BaF.Units;
using DorneBex.Utils;
using System.Linq;

namespace DorneBex.BaF.Game
{

    public class WaveLogic
    {

        /// <summary>
        /// Only WaitingForWave and Spawning are ever assigned by this class.
        /// </summary>
        public enum State
        {
            WaveActive,
            Spawning,
            WaitingForWave,
            WaitingForSubwave,
        }

        public delegate void DelegateWaveCompleted(int in_Wave);
        public delegate void DelegateWaveStarted(int in_Wave);
        public delegate void DelegateWaveStartedManually(int in_Wave, float in_TimeLeft);
        public delegate void DelegateAllWavesDefeated();

        public event DelegateWaveCompleted OnWaveCompleted;
        public event DelegateWaveStarted OnWaveStarted;
        public event DelegateAllWavesDefeated OnAllWavesDefeated;
        public event DelegateWaveStartedManually OnWaveStartedManually;

        private WaveConfig[] m_Waves;

        private List<EnemySpawner> m_AvailableSpawnPoints = new List<EnemySpawner>();
        /// <summary>
        /// Spawners taking part in the prepared or running wave; PrepareWave fills it and each
        /// spawner is removed when it reports its wave spawned.
        /// </summary>
        private List<EnemySpawner> m_ActiveSpawnPoints = new List<EnemySpawner>();
        /// <summary>
        /// Holds one indicator per available spawner, keyed by the spawner instance, so any spawner
        /// from m_AvailableSpawnPoints can be looked up.
        /// </summary>
        private Dictionary<EnemySpawner, WaveIndicatorController> m_WaveIndicators = new Dictionary<EnemySpawner, WaveIndicatorController>();

        /// <summary>
        /// Enemies spawned in the running wave and not yet destroyed; friendly units are never
        /// subtracted, and the count is kept at zero or above.
        /// </summary>
        private int m_AliveEnemiesCount = 0;
        /// <summary>
        /// Zero-based index of the wave being waited for or run; equals m_Waves.Length once all
        /// waves are done.
        /// </summary>
        private int m_CurrentWaveIndex = 0;
        private int m_CurrentSubWaveIndex = 0;
        private int m_SpawnedUnitCount = 0;
        /// <summary>
        /// Seconds left before the prepared wave starts; it can dip slightly below zero on the last
        /// countdown frame.
        /// </summary>
        private float m_TimeToNextWave = 0;
        private float m_TimeToNextSubwave = 0;
        private float m_SpawnTimer = 0;
        private float m_ProgressTime = 0;

        private State m_State = State.WaitingForWave;

        public WaveLogic(WaveConfig[] in_Waves, List<EnemySpawner> in_AvailableSpawnPoints)
        {
            Initialise(in_Waves, in_AvailableSpawnPoints);
        }

        /// <summary>
        /// The countdown only advances when this is called, so the owner must call it every frame.
        /// </summary>
        public void Update()
        {
            UpdateSpawning();
        }

        /// <summary>
        /// Expects a non-null wave array, since its Length is read. Indicators from an earlier call
        /// are destroyed and the dictionary cleared first; otherwise the old indicator objects
        /// would stay in the scene and Add would throw for a spawner that is already a key. With no
        /// waves, PrepareWave(null) leaves the state and countdown untouched.
        /// </summary>
        private void Initialise(WaveConfig[] in_Waves, List<EnemySpawner> in_AvailableSpawnPoints)
        {
            m_Waves = in_Waves;
            m_AvailableSpawnPoints = in_AvailableSpawnPoints;
            // delete all wave indicators
            foreach (KeyValuePair<EnemySpawner, WaveIndicatorController> waveIndicatorPair in m_WaveIndicators)
            {
                GameObject.Destroy(waveIndicatorPair.Value.gameObject);
            }
            m_WaveIndicators.Clear();
            // re-create all wave indicator with new positions
            for (int i = 0; i < m_AvailableSpawnPoints.Count; i++)
            {
                m_WaveIndicators.Add(m_AvailableSpawnPoints[i], GUIManager.Instance().CreateWaveIndicator(this, m_AvailableSpawnPoints[i]));
            }
            // prepare next wave if there is one
            if (m_Waves.Length > 0)
            {
                PrepareWave(m_Waves[0]);
            }
            else
            {
                PrepareWave(null);
            }
        }
        
        /// <summary>
        /// Replaces the wave list with the single given wave. The active list is cleared before
        /// Initialise because PrepareWave only appends to it, so the previous wave's spawners would
        /// otherwise be started again.
        /// </summary>
        public void InitialiseWaveManually(WaveConfig in_Wave)
        {
            m_CurrentWaveIndex = 0;
            m_ActiveSpawnPoints.Clear();
            Initialise(new WaveConfig[]{ in_Wave }, m_AvailableSpawnPoints);
        }

        private void PrepareWave(WaveConfig in_Wave)
        {
            if (in_Wave != null)
            {
                // reset wave timer
                m_TimeToNextWave = in_Wave.delay;
                // set state
                m_State = State.WaitingForWave;
                // activate all necessary spawnpoints in this wave
                // create list of ids of spawnpoints which are used in this wave
                List<int> usedSpawnPointIDs = new List<int>();
                // Collects distinct spawn point IDs in subwave order: subwaves naming points 2, 2
                // and 5 give [2, 5].
                for ( int i = 0; i < in_Wave.subWaves.Length; i++ )
                {
                    if ( !usedSpawnPointIDs.Contains(in_Wave.subWaves[i].spawnPoint) )
                    {
                        usedSpawnPointIDs.Add(in_Wave.subWaves[i].spawnPoint);
                    }
                }
                // add all necessary spawnpoints to active spawnpoints
                for ( int i = 0; i < usedSpawnPointIDs.Count; i++ )
                {
                    // SingleOrDefault returns null when no spawner has the ID and throws if two
                    // available spawners share it, so IDs must be unique among them.
                    EnemySpawner spawnPoint = m_AvailableSpawnPoints.SingleOrDefault( s => s.ID == usedSpawnPointIDs[i] );
                    // Missing or disabled spawners are logged and left out of the wave; since
                    // their IDs are in the used list, the hiding loop below skips them too.
                    if (spawnPoint != null && !spawnPoint.IsSpawnerDisabled)
                    {
                        m_WaveIndicators[spawnPoint].SetState(WaveIndicatorController.State.WaitingForWave);
                        m_ActiveSpawnPoints.Add(spawnPoint);
                    }
                    else
                    {
                        Debug.LogWarning("No spawnpoint with id " + usedSpawnPointIDs[i] + " found.");
                    }
                }
                // hide wave indicators of unused spawn points
                for (int i = 0; i < m_AvailableSpawnPoints.Count; i++)
                {
                    if (!usedSpawnPointIDs.Contains(m_AvailableSpawnPoints[i].ID))
                    {
                        m_WaveIndicators[m_AvailableSpawnPoints[i]].SetState(WaveIndicatorController.State.Hidden);
                    }
                }
            }
        }

        private void UpdateSpawning()
        {
            if ( m_Waves != null && m_Waves.Length > 0 )
            {
                switch(m_State)
                {
                    // With a 3-second delay at 60 frames per second the countdown reaches zero
                    // after about 180 calls and the wave starts on the following call; a delay of
                    // zero or less starts it on the first call.
                    case State.WaitingForWave:
                    {
                        // increase wave timer
                        if ( m_TimeToNextWave > 0 )
                        {
                            m_TimeToNextWave -= Time.deltaTime;
                            m_ProgressTime += Time.deltaTime;
                        }
                        // start wave logic
                        else
                        {
                            m_CurrentSubWaveIndex = 0;
                            m_TimeToNextSubwave = 0;
                            m_SpawnedUnitCount = 0;
                            m_SpawnTimer = 0;
                            m_ProgressTime = 0;
                            WaveConfig waveConfig = currentWaveConfig;
                            if (OnWaveStarted != null)
                            {
                                OnWaveStarted(m_CurrentWaveIndex + 1);
                            }
                            // The state is switched before the spawners start, so if a spawner
                            // reports completion during StartSpawning and CheckWaveFinished sets
                            // WaitingForWave, that change is not overwritten afterwards.
                            m_State = State.Spawning;
                            // register to all new spawnpoints and set them active
                            for (int i = m_ActiveSpawnPoints.Count - 1; i >= 0; i--)
                            {
                                EnemySpawner spawnPoint = m_ActiveSpawnPoints[i];
                                if (spawnPoint != null)
                                {
                                    // register to delegates
                                    spawnPoint.OnUnitSpawned -= OnUnitSpawned;
                                    spawnPoint.OnUnitSpawned += OnUnitSpawned;
                                    spawnPoint.OnWaveSpawned -= OnWaveSpawned;
                                    spawnPoint.OnWaveSpawned += OnWaveSpawned;
                                    // start spawn of this particular spawnpoint
                                    spawnPoint.StartSpawning(waveConfig);
                                    m_WaveIndicators[spawnPoint].SetState(WaveIndicatorController.State.WaveActive);
                                }
                            }
                        }
                        break;
                    }
                    case State.WaitingForSubwave:
                    {
                        break;
                    }
                    case State.Spawning:
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while waiting with a wave left; listeners get the 1-based wave number and the
        /// seconds skipped, and zeroing the countdown makes the next Update start the wave. After
        /// the last wave currentWaveConfig is null, so the call does nothing.
        /// </summary>
        public void StartNextWave()
        {
            if ( m_State == State.WaitingForWave && currentWaveConfig != null )
            {
                if (OnWaveStartedManually != null)
                {
                    OnWaveStartedManually(m_CurrentWaveIndex + 1, m_TimeToNextWave);
                }
                m_TimeToNextWave = 0;
            }
        }

        /// <summary>
        /// Stops the active spawners and zeroes the alive count but leaves the state and the active
        /// list as they are; the wave only completes when CheckWaveFinished later finds the active
        /// list empty.
        /// </summary>
        public void EndCurrentWave()
        {
            if ( m_State == State.Spawning )
            {
                // stop all spawnpoints from spawning
                for (int i = m_ActiveSpawnPoints.Count - 1; i >= 0; i--)
                {
                    EnemySpawner spawnPoint = m_ActiveSpawnPoints[i];
                    if (spawnPoint != null)
                    {
                        // stop spawning
                        spawnPoint.StopSpawning();
                    }
                }
                m_AliveEnemiesCount = 0;
            }
        }

        /// <summary>
        /// Checks if the wave is over and prepares the next wave if there is one.
        /// </summary>
        private void CheckWaveFinished()
        {
            // check for end of wave
            if (m_ActiveSpawnPoints.Count == 0 && m_AliveEnemiesCount == 0 )
            {
                // increate wave index
                m_CurrentWaveIndex++;
                // set wave to waiting
                m_State = State.WaitingForWave;
                // The index is raised first, so listeners get the 1-based number of the wave just
                // finished: completing index 0 passes 1.
                if (OnWaveCompleted != null)
                {
                    OnWaveCompleted(m_CurrentWaveIndex);
                }

                // check for need of next wave
                if (m_CurrentWaveIndex < m_Waves.Length)
                {
                    // prepare next wave
                    PrepareWave(m_Waves[m_CurrentWaveIndex]);
                    Debug.Log("Wave over. Time to next wave: " + m_TimeToNextWave);
                }
                else
                {
                    // With 3 waves, finishing the third makes the index 3, which is not below
                    // Length, so this event fires instead of another wave being prepared.
                    if (OnAllWavesDefeated != null)
                    {
                        OnAllWavesDefeated();
                    }
                }
            }
        }

        /// <summary>
        /// A spawner that has finished its wave is unsubscribed (it is subscribed again when a
        /// later wave starts) and removed from the active list, which can end the wave. Exceptions
        /// go to ExceptionHandler rather than back into the spawner raising the event.
        /// </summary>
        private void OnWaveSpawned(EnemySpawner in_EnemySpawner)
        {
            try
            {
                in_EnemySpawner.OnWaveSpawned -= OnWaveSpawned;
                m_ActiveSpawnPoints.Remove(in_EnemySpawner);
                CheckWaveFinished();
            }
            catch ( Exception ex )
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Removing before adding leaves one destruction handler per unit; every call counts the
        /// unit as alive.
        /// </summary>
        public void OnUnitSpawned(MobileUnit in_SpawnedUnit, EnemySpawner in_EnemySpawner)
        {
            try
            {
                in_SpawnedUnit.OnUnitDestroyed -= OnUnitDestroyed;
                in_SpawnedUnit.OnUnitDestroyed += OnUnitDestroyed;
                m_AliveEnemiesCount++;
            }
            catch ( Exception ex )
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Every destroyed unit is unsubscribed, but only non-friendly ones lower the count; the
        /// greater-than-zero guard stops it going negative after EndCurrentWave has zeroed it. The
        /// wave-end check runs for friendly units too.
        /// </summary>
        public void OnUnitDestroyed(Unit in_Unit)
        {
            try
            {
                in_Unit.OnUnitDestroyed -= OnUnitDestroyed;
                // only decrease alive enemies
                if ( !in_Unit.unitData.isFriendly && m_AliveEnemiesCount > 0 )
                {
                    m_AliveEnemiesCount--;
                }
                CheckWaveFinished();
            }
            catch ( Exception ex )
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Null when no wave exists at the index, such as after all waves are done.
        /// </summary>
        public WaveConfig currentWaveConfig
        {
            get
            {
                return m_Waves != null && m_CurrentWaveIndex >= 0 && m_CurrentWaveIndex < m_Waves.Length ? m_Waves[m_CurrentWaveIndex] : null;
            }
        }

        public int currentWaveIndex
        {
            get
            {
                // Counts waves started so far: 0 while waiting for the first wave, 1 while it
                // runs, and still 1 while waiting for the second.
                return m_State == State.WaitingForWave ? m_CurrentWaveIndex : m_CurrentWaveIndex + 1;
            }
        }

        public int currentSubWaveIndex
        {
            get
            {
                return m_CurrentSubWaveIndex;
            }
        }

        public float timeToNextWave
        {
            get
            {
                return m_TimeToNextWave;
            }
        }

        public float timeToNextSubwave
        {
            get
            {
                return m_TimeToNextSubwave;
            }
        }

        public float progressTime
        {
            get
            {
                return m_ProgressTime;
            }
        }

        /// <summary>
        /// Fraction of the delay still left: 2.5 seconds of a 10-second delay gives 0.25; it is 0
        /// once the countdown is over or when the delay is zero.
        /// </summary>
        public float timeToNextWaveNormalized
        {
            get
            {
                return m_TimeToNextWave > 0 && m_Waves[m_CurrentWaveIndex].delay > 0 ? m_TimeToNextWave / m_Waves[m_CurrentWaveIndex].delay : 0;
            }
        }

        public float timeToNextSubwaveNormalized
        {
            get
            {
                return m_TimeToNextSubwave > 0 && m_Waves[m_CurrentWaveIndex].subWaves[m_CurrentSubWaveIndex].delay > 0 ? m_TimeToNextSubwave / m_Waves[m_CurrentWaveIndex].subWaves[m_CurrentSubWaveIndex].delay : 0;
            }
        }

        public int maxNumberOfWaves
        {
            get
            {
                return m_Waves != null ? m_Waves.Length : 0;
            }
        }

        /// <summary>
        /// One-based number of the wave at the current index, so after all waves it is Length + 1.
        /// </summary>
        public int currentNumberOfWaves
        {
            get
            {
                return m_CurrentWaveIndex + 1;
            }
        }

        /// <summary>
        /// Counts waves after the current one: with 5 waves and index 1 this gives 3.
        /// </summary>
        public int numberOfWavesLeft
        {
            get
            {
                return waveCount - m_CurrentWaveIndex - 1;
            }
        }

        public int waveCount
        {
            get
            {
                return m_Waves != null ? m_Waves.Length : 0;
            }
        }

        public WaveConfig[] waves
        {
            get
            {
                return m_Waves;
            }
        }

        public State state
        {
            get
            {
                return m_State;
            }
        }

        public int aliveEnemyCount
        {
            get
            {
                return m_AliveEnemiesCount;
            }
        }
    }
}
