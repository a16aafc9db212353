/*
 * A tab button that passes its UI Button's clicks on to OnTabButtonClicked, giving itself as the
 * argument, but only while the Button is interactable. It shows its active state through Activate
 * and Deactivate triggers on its Animator.
 */
using UnityEngine;
using DorneBex.Utils;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public class TabButtonController : MonoBehaviour
    {
        private bool                        m_IsActive;
        private Animator                    m_Animator;

        public event DelegateTabButtonClicked OnTabButtonClicked;



        private void Start()
        {
            if(this.GetComponent<Button>() != null)
            {
                // Only hooked up when a Button exists; OnClick itself assumes one is present.
                this.GetComponent<Button>().onClick.AddListener(()=>{OnClick();});
            }
        }

        public void OnClick()
        {

            if(this.GetComponent<Button>().IsInteractable())
            {
                if(OnTabButtonClicked != null)
                {
                    OnTabButtonClicked(this);
                }
            }
        }

        public bool isActive
        {
            get
            {
                return m_IsActive;
            }

            set
            {
                // The trigger fires only on a real change, so setting the same value again does
                // not replay the animation.
                if(m_IsActive != value)
                {
                    GetComponent<Animator>().SetTrigger(value ? "Activate" : "Deactivate");
                }

                m_IsActive = value;
            }
        }

        public delegate void DelegateTabButtonClicked(TabButtonController in_ClickedButton);
    }
}
