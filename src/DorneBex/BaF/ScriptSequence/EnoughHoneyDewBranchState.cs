/*
 * Tracks the level's HoneyDew resource against a serialized target and shows the remaining amount
 * as a player task. On entry it subscribes to honey dew and wave completion events, shows the task
 * text, and evaluates the current amount right away before calling NextState. When the amount
 * reaches the target, the "HoneyDew" branch trigger is set. On exit both event subscriptions are
 * removed.
 */
using UnityEngine;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;

namespace DorneBex.BaF.ScriptSequence
{
    public class EnoughHoneyDewBranchState : BaseState
    {
        [SerializeField]
        float m_TargetAmount;
        private int m_HarvestedAmount;
        /// <summary>
        /// Last amount seen, replayed by HandleWaveCompleted to re-evaluate the goal after each
        /// wave.
        /// </summary>
        private int m_RawHarvestAmount;

        public EnoughHoneyDewBranchState() { }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            Level.OnHoneyDewAdded -= OnResourceUpdated;
            Level.OnHoneyDewAdded += OnResourceUpdated;
            Level.OnWaveCompleted -= HandleWaveCompleted;
            Level.OnWaveCompleted += HandleWaveCompleted;
            PlayerTaskOverviewController.Instance.Show(GetText(), false);
            OnResourceUpdated(DorneBex.BaF.Game.Level.Instance().GetResources().GetAvailableResources(FieldResource.ResourceType.HoneyDew));
            NextState();
        }

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateUpdate(animator, stateInfo, layerIndex);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            Level.OnHoneyDewAdded -= OnResourceUpdated;
            Level.OnWaveCompleted -= HandleWaveCompleted;
            base.OnStateExit(animator, stateInfo, layerIndex);
		}

        string GetText()
        {
            var text = I2.Loc.LocalizationManager.GetTermTranslation("Task/CollectHoneyDew", false);
            // Remaining amount, clamped at 0: a target of 50 with 30 harvested shows 20, and with
            // 60 harvested it shows 0.
            return string.Format(text, Mathf.Max(0, m_TargetAmount - m_HarvestedAmount));
        }

        void OnResourceUpdated(float in_Amount)
        {
            try
            {
                // The float is truncated, so 49.9 against a target of 50 is not enough.
                m_RawHarvestAmount = (int)in_Amount;
                m_HarvestedAmount = (int)in_Amount;
                PlayerTaskOverviewController.Instance.ReplaceText(GetText());
                if (m_HarvestedAmount >= m_TargetAmount)
                {
                    m_ScriptSequence.SetBranchTrigger("HoneyDew", true);
                    // Only the honey dew handler is removed here. Wave completion keeps replaying
                    // the stored amount until exit, setting the trigger again each time.
                    Level.OnHoneyDewAdded -= OnResourceUpdated;
                }
            }
            catch (System.Exception ex)
            {
                Utils.ExceptionHandler.HandleException(ex);
            }
        }

        void HandleWaveCompleted(int in_Index)
        {
            OnResourceUpdated(m_RawHarvestAmount);
        }
    }
}
