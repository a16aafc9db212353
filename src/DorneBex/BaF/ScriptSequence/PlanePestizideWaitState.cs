/*
 * Waits for the plane to release pesticide. Entry subscribes to
 * PlaneController.OnPesitcideReleased, and the first release unsubscribes and calls NextState.
 * Exit also removes the subscription in case no release came.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class PlanePestizideWaitState : BaseState
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Removing before adding keeps at most one subscription from this instance.
            Game.PlaneController.OnPesitcideReleased -= OnPesticidesRelease;
            Game.PlaneController.OnPesitcideReleased += OnPesticidesRelease;
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Game.PlaneController.OnPesitcideReleased -= OnPesticidesRelease;
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        /// <summary>
        /// The release coordinates are ignored, so any release moves on. Unsubscribing first stops
        /// later releases from calling NextState again.
        /// </summary>
        private void OnPesticidesRelease( AxialCoords in_Coords )
        {
            try
            {
                Game.PlaneController.OnPesitcideReleased -= OnPesticidesRelease;

                NextState();
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }
        }
    }
}
