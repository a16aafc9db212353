using UnityEngine;
using DorneBex.BaF.Units;

namespace DorneBex.BaF.Game
{
	// Level 08 Task - Drop no more than the allowed number of bees in the Bee cage
	public class SpecialTaskLevel08 : SpecialTaskBase 
	{
		[SerializeField]
        private int m_MaxCatchedBees = 1;
		private int m_CatchedBees;

        private void Start()
        {
			WorkerBee.OnBeeInCage -= HandleBeeInCage;
			WorkerBee.OnBeeInCage += HandleBeeInCage;
        }

        private void OnDestroy()
        {
			WorkerBee.OnBeeInCage -= HandleBeeInCage;
        }

        protected void HandleBeeInCage(WorkerBee in_Bee)
        {
			m_CatchedBees++;
        }

        protected override bool CustomCheckLogic()
        {
			return m_CatchedBees <= m_MaxCatchedBees;
        }
    }
}
