/*
 * Turns the CharacterDialog pause type off through PauseManager after the base entry, mirroring
 * PauseGameState. It then calls NextState in the same call, and ValidateInteraction answers true
 * to every query.
 */
using DorneBex.BaF.Game;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class ResumeGameState : BaseState
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            base.OnStateEnter(animator, stateInfo, layerIndex);

            PauseManager.SetPauseEnabled(PauseManager.PauseType.CharacterDialog, false);
            NextState();
        }

        public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            return true;
        }
    }
}
