/*
 * Plays a unit's win animation after a random delay of up to three seconds. The first update after
 * entering starts a coroutine, and each exit bumps a run counter. The coroutine compares the
 * counter before and after its wait, so a wait that outlives its state entry does nothing.
 */
using System.Collections;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.Utils.FSM;
using DorneBex.Utils;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units {

    public class WinState : UnitAIFSMState {

        private bool m_WinStarted;
        /// <summary>
        /// Counts exits; a coroutine keeps the value it saw at its start and compares it after
        /// waiting.
        /// </summary>
        private int m_WinRun;

        public WinState() : base() {
        }

        public override void OnEnter() {
            base.OnEnter();
            m_WinStarted = false;
        }

        public override void OnUpdate() {
            base.OnUpdate();

            if (!m_WinStarted) {
                // Setting the flag first means only one playback coroutine starts per entry.
                m_WinStarted = true;
                StartCoroutine(StartWinPlayBack());
            }
        }

        public override void OnExit() {
            m_WinRun++;
            // Clearing these triggers on exit stops a queued Idle, Collect or Fly from firing
            // after the state is left.
            m_AIController.animator.ResetTrigger("Idle");
            m_AIController.animator.ResetTrigger("Collect");
            m_AIController.animator.ResetTrigger("Fly");
            m_AIController.animator.ResetTrigger("Idle");
            base.OnExit();
        }

        private IEnumerator StartWinPlayBack() {
            int run = m_WinRun;
            // Random.value lies in [0, 1], so the delay lies between 0 and 3 seconds, which
            // staggers the units.
            float time = UnityEngine.Random.value * 3;
            yield return new WaitForSeconds(time);
            // If the state was exited during the wait, the counter has moved on and the trigger is
            // not set.
            if (run != m_WinRun) {
                yield break;
            }
            m_AIController.animator.ResetTrigger("Idle");
            m_AIController.animator.ResetTrigger("Collect");
            m_AIController.animator.ResetTrigger("Fly");
            m_AIController.animator.ResetTrigger("Idle");
            // The other triggers are reset just before, so none of them is still pending alongside
            // Win.
            m_AIController.animator.SetTrigger("Win");
        }
    }
}
