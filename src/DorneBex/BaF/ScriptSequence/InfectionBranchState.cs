/*
 * Checks on entry whether the level or any WorkerBee in the scene is infected. With no infection
 * the sequence moves on through NextState; otherwise the "Infected" branch trigger is set instead.
 */
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.ScriptSequence
{
    public class InfectionBranchState : BaseState
    {
        public InfectionBranchState() { }

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);

            bool infected = Level.Instance().IsInfected();

            var bees = FindObjectsOfType<WorkerBee>();
            for(int i = 0; i < bees.Length; ++i)
            {
                // The flags are OR-combined, so a single infected bee is enough.
                infected |= bees[i].isInfected;
            }

            if(infected == false)
            {
                NextState();
            }
            else
            {
                m_ScriptSequence.SetBranchTrigger("Infected", true);
            }
		}

	}
}
