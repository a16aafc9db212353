using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;


using DorneBex.BaF.Persistence;
using DorneBex.BaF.Units;
using DorneBex.BaF.Util;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#if UNITY_IPHONE 
using UnityEngine.iOS;
#endif

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Controls the privacy policy menu.
    /// </summary>
    public class PrivacyPolicyMenu : MenuBaseComponent
    {



        #region --------- SERIALIZED MEMBERS --
        [SerializeField]
        private float m_ScrollSpeed;
        [SerializeField]
        private ScrollRect m_ScrollRect;
        [SerializeField]
        private RectTransform m_ScrollContent;
        #endregion End serialized members -----



        #region -------- Init - Update - Deinit ---------------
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
        #endregion End Init - Update - Deinit

        // --------- EVENT CALLBACKS -----------------------------
        public void OnCloseButtonPressed()
        {
            gameObject.GetComponent<Animator>().SetTrigger("Close");
        }

        // ---------CALLBACKS----------------------------------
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
