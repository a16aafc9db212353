/*
 * Waits for the enemies to be beaten before calling NextState. It advances at once on entry when
 * no EnemySpawnState instance exists, the wave logic reports no living enemies and it is waiting
 * for a wave. Otherwise it advances on the next Level.OnWaveCompleted event, or on any update
 * where EnemySpawnState.LastEnemySpawnStateDefeated returns true.
 */
using DorneBex.BaF.Game;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    /// <summary>
    /// State zum warten, bis alle Feinde besiegt wurden.
    /// </summary>
    public class WaitUnitlDefeatedState : BaseState
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            if (EnemySpawnState.Instance() == null && Level.Instance().waveLogic.aliveEnemyCount == 0
                && Level.Instance().waveLogic.state == WaveLogic.State.WaitingForWave)
            {
                NextState();
                return;
            }

            Level.OnWaveCompleted -= OnWaveCompleted;
            // Remove-then-add keeps a single subscription on the static event across repeated
            // entries.
            Level.OnWaveCompleted += OnWaveCompleted;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            if(EnemySpawnState.LastEnemySpawnStateDefeated())
            {
                NextState();
            }
        }

        private void OnWaveCompleted(int in_WaveCount)
        {
            try
            {
                // Unsubscribes before NextState, so a later wave completion cannot advance this
                // state again.
                Level.OnWaveCompleted -= OnWaveCompleted;
                NextState();
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            // Also needed when the state is left through the update check, where the handler is
            // still attached.
            Level.OnWaveCompleted -= OnWaveCompleted;
        }
    }
}
