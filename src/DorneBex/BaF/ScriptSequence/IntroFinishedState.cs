/*
 * Marks the current level as started before the base entry logic runs, then advances right away;
 * its update and exit only pass through to the base class.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Units;
using DorneBex.BaF.UI;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class IntroFinishedState : BaseState
    {
        public IntroFinishedState() { }

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            DorneBex.BaF.Game.Level.Instance().isLevelStarted = true;
			base.OnStateEnter(animator, stateInfo, layerIndex);
            NextState();
        }

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateUpdate(animator, stateInfo, layerIndex);

        }

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit(animator, stateInfo, layerIndex);
		}
    }
}
