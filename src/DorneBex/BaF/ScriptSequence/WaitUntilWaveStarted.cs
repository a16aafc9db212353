/*
 * Advances when the level starts the configured wave, or at once if the current wave index has
 * already reached it. Otherwise it listens to the static wave-started event until it matches or
 * the state exits.
 */
using System;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence
{
    public class WaitUntilWaveStarted : BaseState
    {
        [SerializeField]
        private int m_WaveCount = 1;

        public WaitUntilWaveStarted()
        {
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            m_IsInteruptable = true;
            // Entry uses >= but the handler below needs an exact match. With m_WaveCount 3,
            // entering at index 3 or 4 advances immediately. Once subscribed, only a start event
            // for wave 3 itself advances.
            if (Level.Instance().currentWaveIndex >= m_WaveCount)
            {
                NextState();
                return;
            }
            Level.OnWaveStarted -= OnWaveStarted;
            // Removing the handler first keeps a single subscription if the state is re-entered.
            Level.OnWaveStarted += OnWaveStarted;
        }
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
           base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Level.OnWaveStarted -= OnWaveStarted;
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        void OnWaveStarted(int in_WaveCount)
        {
            try
            {
                // Start events for other waves are ignored and the subscription stays active.
                if (in_WaveCount != m_WaveCount)
                    return;
                Level.OnWaveStarted -= OnWaveStarted;
                NextState();
            }
            catch (System.Exception exception) { ExceptionHandler.HandleException(exception); }
        }
    }
}
