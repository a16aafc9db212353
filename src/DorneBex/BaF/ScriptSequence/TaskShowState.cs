/*
 * Shows a task entry in the player's task overview when the animator state is entered. The entry
 * appears either right away or after the previous task is marked done and one second of unscaled
 * time passes. The m_Next flag and the m_TimeToShow timer link OnStateEnter and OnStateUpdate.
 * With m_Next true, the first update calls NextState. Otherwise the update shows the text once the
 * timer runs out and advances on the following update. States set to Touch skip all of this.
 */
using DorneBex.BaF.UI;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    /// <summary>
    /// State zum anzeigen von Tasks. Zum weiterschalten nachfolgenden State/Ereignisse benutzen.
    /// Kann auch für den letzten gewesenen Task ohne Symbol genutzt werden.
    /// Dann einfach text leer lassen und markPreviousTaskAsDone == true.
    /// </summary>
    public class TaskShowState : BaseState
    {
        private enum ApplicationType
        {
            All,
            Mouse,
            Touch
        }

        [SerializeField]
        private string m_Text;

        [SerializeField]
        private bool m_IsLocaKey;

        [SerializeField]
        private bool m_MarkedPreviousTaskAsDone;

        [SerializeField]
        private Sprite m_Symbol;

        [SerializeField]
        private ApplicationType m_AppType;

        /// <summary>
        /// Seconds left before the delayed Show; -1 means no delay is pending.
        /// </summary>
        private float m_TimeToShow = -1f;

        private bool m_Next = true;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // Touch tasks call NextState at once on entry, and OnStateUpdate returns early for
            // them.
            if (m_AppType == ApplicationType.Touch)
            {
                NextState();
                return;
            }

            if (m_MarkedPreviousTaskAsDone)
            {
                PlayerTaskOverviewController.Instance.MarkTaskAsDone(-1f);
                // Delays the next Show by one second of unscaled time after the done mark.
                m_TimeToShow = 1f;
                m_Next = false;
            }
            else if (m_Symbol == null)
            {
                PlayerTaskOverviewController.Instance.Show(GetText(), false);
            }
            else
            {
                PlayerTaskOverviewController.Instance.Show(GetText(), m_Symbol);
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_AppType == ApplicationType.Touch)
            {
                return;
            }

            if (m_Next)
            {
                NextState();
            }
            else if (m_TimeToShow <= 0)
            {
                if (m_Symbol == null)
                {
                    PlayerTaskOverviewController.Instance.Show(GetText(), false);
                }
                else
                {
                    PlayerTaskOverviewController.Instance.Show(GetText(), m_Symbol);
                }

                m_Next = true;
            }

            // Unscaled time keeps the delay running while the time scale is slowed or set to zero.
            m_TimeToShow -= Time.unscaledDeltaTime;

            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        private string GetText()
        {
            if (m_IsLocaKey)
            {
                // With m_IsLocaKey set, m_Text is treated as a term for the I2
                // LocalizationManager, and the translation is shown instead.
                return I2.Loc.LocalizationManager.GetTermTranslation(m_Text, false);
            }

            return m_Text;
        }
    }
}
