/*
 * Sends the plane toward m_TargetCoords through PlaneController._PesicideTarget on entry, then
 * waits for PlaneController.OnPlaneNearTarget. The first such event unsubscribes and calls
 * NextState, and exit removes the subscription if the event never came.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class SendPlaneState : BaseState
    {
        /// <summary>
        /// Target hex; if left unset, it is the default AxialCoords value.
        /// </summary>
        [SerializeField]
        private AxialCoords m_TargetCoords = new AxialCoords();

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            PlaneController._PesicideTarget(m_TargetCoords);

            PlaneController.OnPlaneNearTarget -= OnPlaneNearTarget;
            PlaneController.OnPlaneNearTarget += OnPlaneNearTarget;

            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            PlaneController.OnPlaneNearTarget -= OnPlaneNearTarget;

            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        private void OnPlaneNearTarget()
        {
            try
            {
                // Unsubscribing before NextState keeps later near-target events from advancing the
                // sequence again.
                PlaneController.OnPlaneNearTarget -= OnPlaneNearTarget;
                NextState();
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }

        }
    }
}
