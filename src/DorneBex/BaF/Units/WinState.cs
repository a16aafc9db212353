using System.Collections;
using UnityEngine;
using DorneBex.BaF.Hex;
using DorneBex.Utils.FSM;
using DorneBex.Utils;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.Units {

    public class WinState : UnitAIFSMState {

        public WinState() : base() {
        }

        public override void OnEnter() {
            base.OnEnter();
        }

        public override void OnUpdate() {
            base.OnUpdate();

            StartCoroutine(StartWinPlayBack());
        }

        public override void OnExit() {
            m_AIController.animator.ResetTrigger("Idle");
            m_AIController.animator.ResetTrigger("Collect");
            m_AIController.animator.ResetTrigger("Fly");
            m_AIController.animator.ResetTrigger("Idle");
            base.OnExit();
        }

        private IEnumerator StartWinPlayBack() {
            float time = UnityEngine.Random.value * 3;
            yield return new WaitForSeconds(time);
            m_AIController.animator.ResetTrigger("Idle");
            m_AIController.animator.ResetTrigger("Collect");
            m_AIController.animator.ResetTrigger("Fly");
            m_AIController.animator.ResetTrigger("Idle");
            m_AIController.animator.SetTrigger("Win");
        }
    }
}
