/*
 * Shows a prompt that either sends the player to the shop's level pack tab or closes again; the
 * lifecycle overrides only call the base menu. Back sets the "Close" animator trigger, and the
 * close-animation callback then steps back with MenuManager.GoBack. Both handlers pass exceptions
 * to ExceptionHandler.
 */
using DorneBex.Utils;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class PurchaseLevelPackMenu : MenuBaseComponent
    {
        public override void OnEnter()
        {
            base.OnEnter();
        }



        public override void OnExit()
        {
            base.OnExit();
        }



        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        private void Initialise()
        {
        }
        // --------- EVENT CALLBACKS -----------------------------


        public void OnShopButtonPressed()
        {
            // The active menu is closed before the shop opens. The level packs tab is then
            // selected on the returned shop menu.
            MenuManager.Instance().CloseActiveMenu();
            ShopMenu shopMenu = MenuManager.Instance().OpenMenu(MenuID.Shop) as ShopMenu;
            shopMenu.OpenTab(ShopMenu.LEVELPACKS_TAB);
        }



        // ---------CALLBACKS----------------------------------
        public void OnBackPressed()
        {
            try
            {

                gameObject.GetComponent<Animator>().SetTrigger("Close");
            }

            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }



        public void OnCloseAnimationFinished()
        {
            try
            {
                MenuManager.Instance().GoBack();
            }

            catch (System.Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }
    }
}
