/*
 * Waits until dung beetle balls in the scene have been launched m_LaunchCount times in total, then
 * calls NextState. Entry resets the counter and subscribes to every DungBeetleBall present at that
 * moment. Launches from any of these balls count together.
 */
using DorneBex.BaF.Game;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class WaitUntilDungBallLaunched : BaseState
    {
        [SerializeField]
        private int m_LaunchCount = 1;

        private DungBeetleBall[] m_Balls;

        private int m_RemainingLaunches;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_RemainingLaunches = m_LaunchCount;
            // Only balls present at entry are counted; balls created later do not report to this
            // state.
            m_Balls = FindObjectsOfType<DungBeetleBall>();
            for (int i = 0; i < m_Balls.Length; i++)
            {
                m_Balls[i].OnDungBallLaunched -= OnDungBallLaunched;
                m_Balls[i].OnDungBallLaunched += OnDungBallLaunched;
            }

            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The scene is searched again on exit so that handlers are detached from the balls
            // that exist at that point.
            m_Balls = FindObjectsOfType<DungBeetleBall>();
            for (int i = 0; i < m_Balls.Length; i++)
            {
                m_Balls[i].OnDungBallLaunched -= OnDungBallLaunched;
            }
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        private void OnDungBallLaunched()
        {
            try
            {
                m_RemainingLaunches--;

                // Example: with m_LaunchCount 2, the second launch reaches zero and advances; a
                // count of 0 or below is never reached by counting down.
                if (m_RemainingLaunches == 0)
                {
                    for (int i = 0; i < m_Balls.Length; i++)
                    {
                        // Detaches from the balls found at entry before advancing, so further
                        // launches no longer change the counter.
                        m_Balls[i].OnDungBallLaunched -= OnDungBallLaunched;
                    }
                    NextState();
                }
            }
            catch (System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
