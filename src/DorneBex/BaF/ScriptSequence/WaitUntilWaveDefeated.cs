/*
 * Advances once the level has completed the configured wave. This happens either at once on enter,
 * if the level is already past that wave, or on a later wave-completed event.
 */
using System;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.ScriptSequence
{
    public class WaitUntilWaveDefeated : BaseState
    {
        [SerializeField]
        private int m_WaveCount = 1;

        public WaitUntilWaveDefeated()
        {
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            m_IsInteruptable = true;
            // This uses a strict comparison. With m_WaveCount 2, a currentWaveIndex of 3 advances
            // at once and subscribes to nothing, while an index of exactly 2 waits for the event.
            if(Level.Instance().currentWaveIndex > m_WaveCount)
            {
                NextState();
                return;
            }
            Level.OnWaveCompleted -= OnWaveCompleted;
            Level.OnWaveCompleted += OnWaveCompleted;
        }


        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            Level.OnWaveCompleted -= OnWaveCompleted;
            
        }

        void OnWaveCompleted(int in_WaveCount)
        {
            try
            {
                // This uses >=, so a completion reported for a later wave than the one asked for
                // also counts.
                if ( in_WaveCount >= m_WaveCount) {
                    // Unsubscribing before NextState means further completions before exit cannot
                    // advance again.
                    Level.OnWaveCompleted -= OnWaveCompleted;
                    NextState();
                }
            }
            catch (System.Exception exception) { ExceptionHandler.HandleException(exception); }
        }
    }
}
