/*
 * Counts pollinations toward a goal that is shared across states, because g_PollinateCount is
 * static. An instance with a nonzero m_PollinateCount resets the counter and shows the task text,
 * while one left at 0 carries on from whatever remains. Each OnPollinate event lowers the counter
 * and refreshes the text. Reaching exactly zero sets the Pollinate trigger on m_ScriptSequence and
 * marks the task done.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using UnityEngine;
using I2.Loc;

namespace DorneBex.BaF.ScriptSequence
{
    public class PollinateBranchState : BaseState
    {
        [SerializeField]
        private int m_PollinateCount = 0;

        /// <summary>
        /// Static, so its value outlives a single state and is read and lowered by every instance.
        /// </summary>
        static int g_PollinateCount = 0;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            if (m_PollinateCount != 0)
            {
                g_PollinateCount = m_PollinateCount;
                PlayerTaskOverviewController.Instance.Show(GetText());
            }

            PollinateNeighbor.OnPollinate -= OnPollinate;
            PollinateNeighbor.OnPollinate += OnPollinate;


        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            NextState();
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            PollinateNeighbor.OnPollinate -= OnPollinate;
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        private string GetText()
        {
            string text = LocalizationManager.GetTermTranslation("Task/PollinateFields");
            // Mathf.Max keeps negative counts out of the text; a count of -1 is shown as 0 in the
            // term's {0} slot.
            return string.Format(text, Mathf.Max(0, g_PollinateCount));
        }

        private void OnPollinate(HexTile in_Hextile)
        {
            try
            {
                g_PollinateCount--;
                // Only the exact step to zero fires. A counter already at zero or below on entry
                // goes negative and never matches, though the text keeps showing 0.
                if (g_PollinateCount == 0)
                {
                    m_ScriptSequence.SetTrigger("Pollinate");
                    PollinateNeighbor.OnPollinate -= OnPollinate;
                    PlayerTaskOverviewController.Instance.MarkTaskAsDone(1.0f);
                }
                PlayerTaskOverviewController.Instance.ReplaceText(GetText());
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }
      
        }
    }

}
