/*
 * After the base entry, shows or hides the game HUD through GameHUD depending on m_ShowHUD, which
 * defaults to showing, then calls NextState in the same call.
 */
using DorneBex.BaF.UI;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class ShowHideHUDState : BaseState
    {
        [SerializeField]
        private bool m_ShowHUD = true;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            if (m_ShowHUD)
            {
                GameHUD.Show();
            }
            else
            {
                GameHUD.Hide();
            }

            NextState();
        }
    }
}
