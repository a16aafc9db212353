/*
 * An overlay that picks the first tab of a TabBarController and then hides itself. If the required
 * feature is locked, it activates tab 0 straight away. Otherwise it wires each mapped button to
 * activate its tab, and it also hides once the tab bar reports any tab activated by other means.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.UI
{
    public class InitialTabSelection : MonoBehaviour
    {
        [Serializable]
        public struct ButtonTabMapping
        {
            public Button button;
            public int tab;
        }

        [SerializeField]
        private FeatureType             m_RequiredFeatureType;

        [SerializeField]
        private TabBarController        m_TabBar;

        [SerializeField]
        private ButtonTabMapping[]      m_ButtonTabMapping;



        private void OnEnable()
        {
            if(m_RequiredFeatureType != FeatureType.None && !PersistenceManager.IsFeatureUnlocked(m_RequiredFeatureType))
            {
                // Runs inside OnEnable, so the object deactivates itself before any listener or
                // subscription is added.
                HandleButtonClicked(0);
            }
            else
            {
                for(int i = 0; i < m_ButtonTabMapping.Length; i++)
                {
                    // Copying the tab into a local gives each lambda its own value; capturing the
                    // shared loop variable i would make every listener use the final index.
                    int index = m_ButtonTabMapping[i].tab;
                    m_ButtonTabMapping[i].button.onClick.AddListener(()=>{HandleButtonClicked(index); } );
                }

                m_TabBar.OnTabActivated      -= HandleTabActivated;
                m_TabBar.OnTabActivated      += HandleTabActivated;
            }
        }

        private void OnDisable()
        {
            for(int i = 0; i < m_ButtonTabMapping.Length; i++)
            {
                // RemoveAllListeners also drops any other runtime listeners on these buttons, not
                // just the ones added in OnEnable.
                m_ButtonTabMapping[i].button.onClick.RemoveAllListeners();
            }

            m_TabBar.OnTabActivated      -= HandleTabActivated;
        }



        #region --------------- Events registered to by me ---------------

        private void HandleButtonClicked(int in_TabIndex)
        {
            m_TabBar.ActivateTab(in_TabIndex);
            // ActivateTab raises OnTabActivated, which calls HandleTabActivated when subscribed,
            // so the object may already be inactive here; a second SetActive(false) has no effect.
            gameObject.SetActive(false);
        }

        private void HandleTabActivated(int in_TabIndex)
        {
            gameObject.SetActive(false);
        }

        #endregion

    }
}
