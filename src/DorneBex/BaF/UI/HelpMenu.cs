/*
 * Help screen with a tab bar. OpenTab forwards a tab index to the tab controller. Cancel triggers
 * the Close animation, and the end of that animation calls GoBack on the menu manager, with any
 * exception passed to the shared handler.
 */
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public class HelpMenu : MenuBaseComponent 
    {
        [SerializeField]
            private TabBarController m_TabBar;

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

        /// <summary>
        /// Intended as a UI callback; the index is passed unchanged to the tab bar.
        /// </summary>
        public void OpenTab(int in_Index)
        {
            m_TabBar.ActivateTab(in_Index);
        }

        public void OnCancelPressed()
        {
            GetComponent<Animator>().SetTrigger("Close");
        }

        public void OnCloseAnimationFinished()
        {
            try
            {
                MenuManager.Instance().GoBack();
            }
            catch(System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
