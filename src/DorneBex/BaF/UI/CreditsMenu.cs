/*
 * Credits screen that scrolls its content upward on each menu update and handles close, privacy
 * and external-link buttons. Closing takes two steps: the button triggers the Close animation, and
 * the end of that animation calls OnCloseAnimationFinished, which goes back in the menu history.
 * The handlers pass any exception to the shared exception handler instead of letting it escape.
 */
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public class CreditsMenu : MenuBaseComponent
    {
        [SerializeField]
        private float m_ScrollSpeed;
        [SerializeField]
        private ScrollRect m_ScrollRect;
        [SerializeField]
        private RectTransform m_ScrollContent;

        private UnityEvent<Vector2> m_ScrollEvent;
        private UnityAction<Vector2> m_Action;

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

            // Scrolling stops once the content's anchored y reaches 6840.
            if(m_ScrollContent.anchoredPosition.y < 6840f)
            {
                // Unscaled time keeps the credits scrolling while the time scale is changed. The
                // factor 30 makes m_ScrollSpeed a per-frame amount at 30 fps: a speed of 2 moves
                // 60 units per second.
                m_ScrollContent.anchoredPosition += Vector2.up * m_ScrollSpeed * (Time.unscaledDeltaTime * 30f);
            }
        }

        public void OnCloseButtonPressed()
        {
            GetComponent<Animator>().SetTrigger("Close");
        }

        /// <summary>
        /// Called when the Close animation finishes; leaves through GoBack rather than closing
        /// directly.
        /// </summary>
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

        public void OnPrivacyButtonPressed()
        {
            try
            {
                MenuManager.Instance().OpenMenu(MenuID.PrivacyPolicy);
            }
            catch(System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public void OnDeutschlandSummtButtonPressed()
        {
            try
            {
                Application.OpenURL("http://www.deutschland-summt.de/");
            }
            catch(System.Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
