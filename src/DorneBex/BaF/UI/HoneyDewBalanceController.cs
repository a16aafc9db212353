/*
 * Keeps a label showing the player's honey dew balance, formatted with separators. While enabled
 * it listens to PersistenceManager's change event. On enable it writes the current amount; on each
 * change it writes the new amount and fires the label Animator's Notify trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    public class HoneyDewBalanceController : MonoBehaviour
    {
        [SerializeField]
        private Text    m_HoneyDewLabel;



        #region --------------- Unity API ---------------

        private void OnEnable()
        {
            // Removing before adding leaves exactly one subscription even if OnEnable runs again
            // without OnDisable, because removing an absent handler does nothing.
            PersistenceManager.OnHoneyDewAmountChanged          -= HandleHoneyDewAmountChanged;
            PersistenceManager.OnHoneyDewAmountChanged          += HandleHoneyDewAmountChanged;

            UpdateHoneyDewLabel(PersistenceManager.GetHoneyDewAmount());
        }

        private void OnDisable()
        {
            PersistenceManager.OnHoneyDewAmountChanged          -= HandleHoneyDewAmountChanged;
        }

        #endregion



        #region --------------- Implementation ---------------

        private void UpdateHoneyDewLabel(int in_Amount)
        {
            m_HoneyDewLabel.text    = MathUtils.GetNumberStringWithSeparators(in_Amount);
        }

        #endregion



        #region --------------- Events registered to by me ---------------

        private void HandleHoneyDewAmountChanged(int in_NewAmount, int in_Delta)
		{
            try
            {
                UpdateHoneyDewLabel(in_NewAmount);

                // Needs an Animator on the label. Any exception here goes to ExceptionHandler
                // instead of propagating back into the event that raised it.
                m_HoneyDewLabel.GetComponent<Animator>().SetTrigger("Notify");
            }
            catch(Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
		}

		public void HandleMouseClick()
		{

		}

		#endregion
	}
}
