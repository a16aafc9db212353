/*
 * Counts launches from the dung balls present when Start runs, and passes while that count stays
 * at or below m_MaxLaunchedballs. Balls created later are not tracked. Since zero launches already
 * passes, the base class can report completion on its first check.
 */
using UnityEngine;
using DorneBex.Utils.Gestures;
using DorneBex.BaF.Hex;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Game
{
	// Level 07 Task - Launch no more than the allowed number of dung balls
	public class SpecialTaskLevel07 : SpecialTaskBase 
	{
		[SerializeField]
        private int m_MaxLaunchedballs = 1;
		private int m_LaunchedBallsCount;

		private DungBeetleBall[] m_Balls;

        private void Start()
        {
			m_Balls = GameObject.FindObjectsOfType<DungBeetleBall>();

			for (int i = 0; i < m_Balls.Length; i++) 
			{
				m_Balls[i].OnDungBallLaunched -= HandleDungBallLaunched;
				m_Balls[i].OnDungBallLaunched += HandleDungBallLaunched;
			}
        }

        private void OnDestroy()
        {
			// Balls destroyed earlier compare equal to null, so they are skipped while
			// unsubscribing.
			for(int i = 0; i < m_Balls.Length; i++)
			{
				if(m_Balls[i] != null)
				{
					m_Balls[i].OnDungBallLaunched -= HandleDungBallLaunched;
				}
			}
        }

        protected void HandleDungBallLaunched()
        {
			m_LaunchedBallsCount++;
        }

        protected override bool CustomCheckLogic()
        {
			return m_LaunchedBallsCount <= m_MaxLaunchedballs;
        }
    }
}
