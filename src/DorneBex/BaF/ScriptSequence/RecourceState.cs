/*
 * Waits until one level resource passes a threshold test: m_Recource picks the resource, and
 * m_Operator with m_Amount form the test. Entry subscribes to Level.OnResourcesUpdated, shows a
 * localized task text when m_TextID is set, and runs the check once with the current stock, so a
 * condition that is already met advances at once. HoneyDew skips that first check and waits for an
 * event. OnResourceUpdated recomputes what is still needed, refreshes the text, and on success
 * calls NextState and unsubscribes.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using UnityEngine;
using System.Collections;

namespace DorneBex.BaF.ScriptSequence
{
    public class RecourceState : BaseState
    {
        enum Comparer { Greater, GreaterEqual, Less, LessEqual, Equal}

        [SerializeField]
        private FieldResource.ResourceType m_Recource;

        [SerializeField]
        private Comparer m_Operator = Comparer.Greater;

        [SerializeField]
        private float m_Amount = 0.0f;

        [SerializeField]
        private string m_TextID;

        /// <summary>
        /// Amount still missing, shown through GetText; it starts as m_Amount truncated to int.
        /// </summary>
        int m_Needed = 0;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            Level.OnResourcesUpdated -= OnResourceUpdated;
            Level.OnResourcesUpdated += OnResourceUpdated;
            // Set before the text is first shown so GetText has a value; the cast truncates, so
            // 7.9 becomes 7.
            m_Needed = (int)m_Amount;
            // Acts like string.IsNullOrEmpty: without an id, no task text is shown or updated.
            if (m_TextID != null && m_TextID != string.Empty)
            {
                PlayerTaskOverviewController.Instance.Show(GetText());
            }

            ResourceContainer resources = Level.Instance().GetResources();

            float amount = 0;

            switch (m_Recource)
            {
                case FieldResource.ResourceType.Nectar:
                    amount = resources.GetAvailableResources(FieldResource.ResourceType.Nectar);
                    break;
                case FieldResource.ResourceType.Pollen:
                    amount = resources.GetAvailableResources(FieldResource.ResourceType.Pollen);
                    break;
                case FieldResource.ResourceType.Water:
                    amount = resources.GetAvailableResources(FieldResource.ResourceType.Water);
                    break;
                case FieldResource.ResourceType.HoneyDew:
                    return; //just add an event listener
            }
            // Types not listed in the switch also reach this first check, with amount 0.
            OnResourceUpdated(m_Recource, amount);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Level.OnResourcesUpdated -= OnResourceUpdated;
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        private string GetText()
        {
            string text = I2.Loc.LocalizationManager.GetTermTranslation(m_TextID);
            return string.Format(text, Mathf.Max(0, m_Needed));
        }

        private void OnResourceUpdated( FieldResource.ResourceType in_Type, float in_Amount )
        {
            try
            {
                // The stock of m_Recource is read fresh on every event, whatever resource the
                // event was about, so any update re-checks the condition.
                float amount = Level.Instance().GetResources().GetAvailableResources(m_Recource);
               
                // For a HoneyDew target, the value carried by a HoneyDew event replaces the stored
                // stock.
                if (m_Recource == FieldResource.ResourceType.HoneyDew && in_Type == FieldResource.ResourceType.HoneyDew)
                {
                    amount = in_Amount;
                }
              
                bool isFulfilled = false;
                // Example: m_Amount 10 and amount 3.5 give 6.5, truncated to 6. A surplus makes
                // this negative, which GetText shows as 0.
                m_Needed = (int)(m_Amount - amount);
                switch (m_Operator)
                {
                    // Equal compares floats exactly, so it holds only when the stock matches
                    // m_Amount precisely.
                    case Comparer.Equal: isFulfilled = (amount == m_Amount); break;
                    case Comparer.Greater: isFulfilled = (amount > m_Amount); break;
                    case Comparer.GreaterEqual: isFulfilled = (amount >= m_Amount); break;
                    case Comparer.Less: isFulfilled = (amount < m_Amount); break;
                    case Comparer.LessEqual: isFulfilled = (amount <= m_Amount); break;
                }

                if (m_TextID != null && m_TextID != string.Empty)
                {
                    PlayerTaskOverviewController.Instance.ReplaceText(GetText());
                }

                if (isFulfilled)
                {
                    // NextState runs before the handler unsubscribes; until then the test is
                    // repeated on every resource update.
                    NextState();
                    Level.OnResourcesUpdated -= OnResourceUpdated;
                }
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }
        }
    }
}
