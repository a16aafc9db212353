/*
 * Runs a full-screen fade through ScreenFader and advances only when the fade reports completion.
 * Entry marks the state as not interruptible, subscribes to ScreenFader.OnFadeComplete, and starts
 * a fade out or a fade in. The completion handler unsubscribes itself and calls NextState.
 */
using DorneBex.BaF.UI;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class ScreenFadeState : BaseState
    {
        [SerializeField]
        private Color m_FadeColor;

        [SerializeField]
        private bool m_FadeOut;
    
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // Assigned after base.OnStateEnter, so it overrides whatever the base entry leaves in
            // the inherited flag.
            m_IsInteruptable = false;

            ScreenFader.OnFadeComplete -= OnFadeComplete;
            ScreenFader.OnFadeComplete += OnFadeComplete;

            if ( m_FadeOut )
            {
                // default(Color) is transparent black with all four channels 0, so leaving the
                // field unset keeps ScreenFader's current colour. Fading in never changes the
                // colour.
                if( m_FadeColor != default(Color) )
                {
                    ScreenFader.fadeColor = m_FadeColor;
                }

                ScreenFader.FadeOut();
            }
            else
            {
                ScreenFader.FadeIn();
            }
        }


        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        private void OnFadeComplete()
        {
            try
            {
                ScreenFader.OnFadeComplete -= OnFadeComplete;
                NextState();
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }

        }
    }
}
