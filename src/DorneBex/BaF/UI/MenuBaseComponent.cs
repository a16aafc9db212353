/*
 * Base class for menu screens. It holds the settings MenuManager reads through IMenu: the id,
 * whether the menu is recorded in back history, whether it closes when another menu opens, and
 * whether it is exclusive. Non-exclusive menus enable the non-exclusive-menu pause and play the
 * open sound on enter, and disable that pause and play the close sound on exit. Subclasses call
 * the base methods to keep this pairing.
 */
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class MenuBaseComponent : MonoBehaviour, IMenu 
    {
        [SerializeField]
        protected MenuID        m_ID;
        [SerializeField]
        protected    bool            m_EnableHistory;
        [SerializeField]
        protected    bool            m_CloseIfOtherOpen;
        /// <summary>
        /// In MenuManager.OpenMenu an exclusive menu replaces the previous top menu, while a
        /// non-exclusive one is stacked above it.
        /// </summary>
        [SerializeField]
        protected bool m_IsExclusive = true;
        private float m_OriginalTimeScale = 1f;

        public virtual void OnEnter()
        {
            if(!m_IsExclusive)
            {
                m_OriginalTimeScale = Time.timeScale;
                PauseManager.SetPauseEnabled(PauseManager.PauseType.NonExclusiveMenu, true);
                AudioManager.PlaySound(SoundType.UI_MenuOpen);
            }
        }

        public virtual void OnExit()
        {
            if(!m_IsExclusive)
            {
                PauseManager.SetPauseEnabled(PauseManager.PauseType.NonExclusiveMenu, false);
                AudioManager.PlaySound(SoundType.UI_MenuClose);
            }
        }

        public virtual void OnUpdate()
        {
            
        }

        public bool IsHistoryEnabled()
        {
            return m_EnableHistory;
        }
        
        public bool IsExclusive()
        {            
            return m_IsExclusive;
        }
        
        public bool ShouldCloseIfOtherOpen()
        {
            return m_CloseIfOtherOpen;
        }

        public MenuID GetID()
        {
            return m_ID;
        }
    }
}
