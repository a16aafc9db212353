/*
 * Lets the player choose one of the serialized lockpick packs. On entry it shows the current honey
 * dew amount and gives each pack a caption made of a localized word and the pack's position. Each
 * pack button passes a fixed index to TryPurchasePack, which opens a yes/no modal dialog. A Yes
 * answer closes every menu, and so does cancel; callback exceptions go to ExceptionHandler.
 */
using DorneBex.BaF.Persistence;
using DorneBex.BaF.ScriptSequence;
using DorneBex.Utils;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// The menu controller for the modal dialog used to purchase one pack of lockpicks
    /// </summary>
    public class PurchaseLockpicks : MenuBaseComponent
    {
        #region SERIALIZED MEMBERS
        [SerializeField]
        private LockpickPackController[] m_Packs;
        [SerializeField]
        private Text m_HoneyDewLabel;
        #endregion SERIALIZED MEMBERS

        #region MEMBERS
        /// <summary>
        /// -1 means no pack has been chosen yet. TryPurchasePack sets this value before the dialog
        /// opens.
        /// </summary>
        private int m_PackToPurchase = -1;
        #endregion MEMBERS


        #region --------- Init - Update - Deinit ---------------
        public override void OnEnter()
        {
            base.OnEnter();

            m_HoneyDewLabel.text = PersistenceManager.GetHoneyDewAmount().ToString();

            for (int i = 0; i < m_Packs.Length; i++)
            {
                // Captions use 1-based numbering: the caption is the localized term, a space, then
                // i + 1, so the element at index 2 ends in "3".
                m_Packs[i].caption = ScriptLocalization.Menu_PurchaseLockpicks.Pack + " " + (i + 1);
            } 
        }



        public override void OnExit()
        {
            base.OnExit();
        }



        public override void OnUpdate()
        {
            base.OnUpdate();
        }
        #endregion --------- Init - Deinit ---------------

        #region --------- HELPERS -------------------------------

        private void TryPurchasePack(int in_Index)
        {
            // The three buttons pass fixed indices 0 to 2. If fewer packs are assigned, an index
            // past the array end is ignored and no dialog opens.
            if (in_Index >= 0 && in_Index < m_Packs.Length)
            { 
                m_PackToPurchase = in_Index;

                // OnConfirmationDialogResult is the dialog's callback; nothing more happens until
                // the player answers.
                ModalDialogManager.Create(OnConfirmationDialogResult, ButtonConfigType.YesNo, ScriptLocalization.ModalDlg_BuyLockpicks.Message);
            }
        }



        #endregion ----------- HELPERS ----------------------------



        #region --------- EVENT CALLBACKS -----------------------------

        private void OnConfirmationDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
        {
            try
            {
                // Any answer other than Yes leaves this menu open.
                if (in_Result == ModalDialogResult.Yes)
                {
                    MenuManager.Instance().CloseAllMenus();
                }
            }

            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }



        public void OnPurchasePack1Pressed()
        {
            TryPurchasePack(0);
        }



        public void OnPurchasePack2Pressed()
        {
            TryPurchasePack(1);
        }



        public void OnPurchasePack3Pressed()
        {
            TryPurchasePack(2);
        }



        public void OnCancelPressed()
        {
            try
            {
                MenuManager.Instance().CloseAllMenus();
            }

            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }



        #endregion



        // ---------CALLBACKS----------------------------------
        public void OnCloseAnimationFinished()
        {
            try
            {
            }

            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
    }
}
