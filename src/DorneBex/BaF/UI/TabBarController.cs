/*
 * Manages a row of tab buttons in which button i shows content container i. Awake pairs buttons
 * with containers by index, subscribes to each button's click event and, if one is set, activates
 * a starting tab. Activating a tab marks its button active, shows only its container, deactivates
 * every other button and raises OnTabActivated with the tab's index. ActivateTab lets other code
 * do the same by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    public class TabBarController : MonoBehaviour
	{
		[SerializeField]
        private TabButtonController[]                                   m_TabButtons;

		[SerializeField]
        private TabButtonController                                     m_ActiveOnStart;

        [SerializeField]
        private GameObject[]                                            m_ContentContainers;

		private Dictionary<TabButtonController, GameObject>             m_ButtonMapping             = new Dictionary<TabButtonController, GameObject>();

        public event DelegateTabActivated                               OnTabActivated;



        private void Awake()
        {
            // Must run before the start tab is activated, because activation looks the button up
            // in m_ButtonMapping.
            Initialise();

			if(m_ActiveOnStart != null)
			{
   				HandleOnTabButtonClicked(m_ActiveOnStart);
			}
		}

        public void ActivateTab(int in_Index)
        {
            // Out-of-range indexes are ignored; with 3 buttons, ActivateTab(3) or ActivateTab(-1)
            // does nothing.
            if(in_Index >= 0 && in_Index < m_TabButtons.Length)
            {
                HandleOnTabButtonClicked(m_TabButtons[in_Index]);
            }
        }



        private void Initialise()
        {
            for(int i = 0; i < m_TabButtons.Length; i++)
            {
                m_TabButtons[i].OnTabButtonClicked += HandleOnTabButtonClicked;
                // Buttons beyond the number of containers get no mapping, so clicking them changes
                // nothing. A button listed twice makes Dictionary.Add throw.
                if(i < m_ContentContainers.Length)
                {
                    m_ButtonMapping.Add(m_TabButtons[i], m_ContentContainers[i]);
                }
            }
        }

        private void ShowContentContainer(GameObject in_Container)
        {
            // Hides every container, including any that have no button, before showing the chosen
            // one.
            for(int i = 0; i < m_ContentContainers.Length; i++)
            {
                m_ContentContainers[i].SetActive(false);
            }

            in_Container.SetActive(true);
        }



        #region --------------- Events registered to by me ---------------

        public delegate void DelegateTabActivated(int in_TabIndex);
		private void HandleOnTabButtonClicked(TabButtonController in_Button)
		{
            try
            {
                if(m_ButtonMapping.ContainsKey(in_Button))
                {
                    in_Button.isActive     = true;
                    ShowContentContainer(m_ButtonMapping[in_Button]);

                    for(int i = 0; i < m_TabButtons.Length; i++)
                    {
                        if(m_TabButtons[i] != in_Button)
                        {
                            m_TabButtons[i].isActive = false;
                        }
                        else if(OnTabActivated != null)
                        {
                            OnTabActivated(i);
                        }
                    }
                }
            }
            catch(Exception exception)
            {
                ExceptionHandler.HandleException(exception);
            }
        }

        #endregion
    }
}
