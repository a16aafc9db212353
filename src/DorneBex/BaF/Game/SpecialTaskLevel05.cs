/*
 * Counts every PollinateNeighbor.OnPollinate event, whichever tile it names, and reports the task
 * complete once the count reaches m_TargetPollinationCount (15 by default). The handler is removed
 * before being added so it is registered only once, and it is removed again when this object is
 * destroyed.
 */
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Game
{
	// Level 05 Task - Pollinate A Total Of 15 Hex Tiles To Win
	public class SpecialTaskLevel05 : SpecialTaskBase 
	{
		[SerializeField]
        private int m_TargetPollinationCount = 15;
		private int m_NectarPollinationCount;

        private void Start()
        {
            PollinateNeighbor.OnPollinate -= HandlePollination;
            PollinateNeighbor.OnPollinate += HandlePollination;
        }

        private void OnDestroy()
        {
            PollinateNeighbor.OnPollinate -= HandlePollination;
        }

        protected void HandlePollination(HexTile in_Tile)
        {
            m_NectarPollinationCount++;
        }

        protected override bool CustomCheckLogic()
        {
			return m_NectarPollinationCount >= m_TargetPollinationCount;
        }
    }
}
