/*
 * Waits on Level.OnHealthPointsChanged, the same event HealthAmountState uses, and calls NextState
 * once the new value is at or below m_Amount. The subscription lasts from entry to exit, and the
 * value present at entry is not checked.
 */
using UnityEngine;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.ScriptSequence
{
    public class HoneyAmountState : BaseState
    {
        [SerializeField]
        int m_Amount;

        public HoneyAmountState() { }

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            Level.OnHealthPointsChanged -= OnHealthPointChanged;
            Level.OnHealthPointsChanged += OnHealthPointChanged;
			base.OnStateEnter(animator, stateInfo, layerIndex);

		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            Level.OnHealthPointsChanged -= OnHealthPointChanged;
			base.OnStateExit(animator, stateInfo, layerIndex);
		}

        void OnHealthPointChanged(int in_New, int in_Max)
        {
            try
            {
                // With m_Amount 10, a new value of 10 or less advances the sequence once, and the
                // handler then unsubscribes itself.
                if (in_New <= m_Amount)
                {
                    NextState();
                    Level.OnHealthPointsChanged -= OnHealthPointChanged;
                }
            }
            catch (System.Exception ex)
            {
                Utils.ExceptionHandler.HandleException(ex);
            }
        }
    }
}
