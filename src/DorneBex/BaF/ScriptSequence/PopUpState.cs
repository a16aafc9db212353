/*
 * Shows a modal dialog and holds the sequence until it returns a result. Entry creates the dialog
 * through ModalDialogManager.Create with OnModalDialogResult as the callback. That callback
 * detaches itself from the dialog and calls NextState, whatever result type it receives.
 * ValidateInteraction returns true for every query.
 */
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.ScriptSequence
{
    public class PopUpState : BaseState
    {
        [SerializeField]
        private ModalDialog m_DialogPrefab = null;

        [SerializeField]
        private string m_Titel = null;

        [SerializeField]
        private string m_Text = null;

        /// <summary>
        /// Button layout passed to the dialog; defaults to None.
        /// </summary>
        [SerializeField]
        private ButtonConfigType m_ButtonType = ButtonConfigType.None;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_DialogPrefab != null)
            {
                ModalDialogManager.Create(m_DialogPrefab, OnModalDialogResult, m_ButtonType, m_Text);
            }
            else
            {
                ModalDialogManager.Create(m_DialogPrefab, OnModalDialogResult, m_ButtonType, m_Text);
            }
            
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        public override bool ValidateInteraction(InteractionType in_Type, InteractionData in_Data)
        {
            return true;
        }
       

        /// <summary>
        /// Public so it can be handed to the dialog as its callback. Detaching from the dialog's
        /// OnModalDialogResult event before NextState stops a second result from the same dialog
        /// from advancing again.
        /// </summary>
        public void OnModalDialogResult(ModalDialog in_Dialog, ModalDialogResult in_ResultType)
        {
            try
            {
                in_Dialog.OnModalDialogResult -= OnModalDialogResult;
                
                NextState();
            }
            catch (System.Exception ex)
            {
                DorneBex.Utils.ExceptionHandler.HandleException(ex);
            }
        }
    }
}
