/*
 * Scene-wide menu controller. It instantiates menu prefabs by id under its own transform and keeps
 * open menus in a list used as a stack through Push, Pop and Peek, with the peeked entry as the
 * active menu. OpenMenu either replaces the top menu or stacks above it, depending on the previous
 * menu's close-if-other-open flag and the new menu's exclusivity. Ids of covered history-enabled
 * menus are pushed so GoBack can reopen them, and any close clears that history. Update drives
 * only the top menu and maps Escape to GoBack. After a level load, the manager closes the active
 * menu unless it is the loading screen, and reopens the target menu in the menu scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Audio;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorneBex.BaF.UI
{
    public class MenuManager : MonoBehaviour
    {
        public delegate void DelegateMenuOpened(MenuID in_MenuID);
        public delegate void DelegateMenuClosed(MenuID in_MenuID);

        public static event DelegateMenuOpened  OnMenuOpened;
        public static event DelegateMenuClosed  OnMenuClosed;
                
        /// <summary>
        /// Id of the top menu, or NONE when nothing is open; OpenMenu compares against it to avoid
        /// reopening the menu already shown.
        /// </summary>
        private MenuID                          m_ActiveMenuID;
        [SerializeField]
        private MenuID                          m_TargetMenuID = MenuID.MainMenu;
        [SerializeField]
        private List<MenuData>                  m_Menus = new List<MenuData>();
        /// <summary>
        /// Open menus. The entry returned by Peek is the active one and the only one that receives
        /// OnUpdate.
        /// </summary>
        private List<MenuBaseComponent>         m_ActiveMenus = new List<MenuBaseComponent>();
        /// <summary>
        /// Ids to return to with GoBack; filled only when a history-enabled menu is covered or
        /// replaced by another.
        /// </summary>
        private List<MenuID>                    m_History = new List<MenuID>();

        public MenuID targetMenuID
        {
            get { return m_TargetMenuID;  }
            set { m_TargetMenuID = value; }
        }

        public bool isMenuActive
        {
            get { return m_ActiveMenus.Count > 0; }
        }

        private static MenuManager g_Instance = null;

        void Awake()
        {
            // The first manager becomes the static instance; any later one disables itself so its
            // Update does not run.
            if(g_Instance == null)
            {
                g_Instance = this;
            }
            else
            {
                enabled = false;
            }
        }

        private void Start()
        {
            // Removes anything placed under the manager in the scene. Each child is detached first
            // so childCount drops immediately and the loop ends, since Destroy itself only takes
            // effect later in the frame.
            while(transform.childCount > 0)
            {
                GameObject gameObject = transform.GetChild(transform.childCount - 1).gameObject;
                gameObject.transform.SetParent(null);
                Destroy(gameObject);
            }
            if(SceneManager.GetActiveScene().name == "menu")
            {
                OpenMenu(m_TargetMenuID);
            }
        }

        void Update()
        {
            // Only the top menu is updated; covered menus stay idle.
            if(m_ActiveMenus.Count > 0 && m_ActiveMenus.Peek() != null)
            {
                IMenu menu = m_ActiveMenus.Peek();
                if(menu != null)
                {
                    menu.OnUpdate();
                }
            }

            // Escape goes back only when a menu is open, it is not the main menu and history
            // exists. Without the history check, GoBack would close the top menu outright.
            if(Input.GetKeyUp(KeyCode.Escape) && m_ActiveMenus.Count > 0 &&
               m_ActiveMenus.Peek() != null && m_ActiveMenuID != MenuID.MainMenu && 
               m_History.Count > 0)
            {
                GoBack();
            }
        }

        void OnDestroy()
        {
            // Clearing the field keeps Instance() from returning a destroyed manager.
            if(g_Instance == this)
            {
                g_Instance = null;
            }
        }

        private void OnLevelWasLoaded(int in_Level)
        {
            try
            {
                // The scene-loaded work runs in a coroutine so it can wait for the end of the
                // frame.
                StartCoroutine(LevelWasLoadedRoutine());
            }
            catch(Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        private IEnumerator LevelWasLoadedRoutine()
        {
            yield return new WaitForEndOfFrame();

            // The loading screen stays open across the load; otherwise only the top menu is closed
            // here.
            if(m_ActiveMenuID != MenuID.LoadingScreen)
            {
                CloseActiveMenu();
            }

            if(SceneManager.GetActiveScene().name == "menu")
            {
                // The level preview is reached in two steps: level selection opens first, and the
                // preview opens two seconds later.
                if(m_TargetMenuID == MenuID.LevelPreview)
                {
                    StartCoroutine(AnimateLevelPreviewAutoOpen());
                }
                else
                {
                    OpenMenu(m_TargetMenuID);
                    
                }
            }

            // Resets the time scale to normal after every level load, whatever value it had
            // before.
            Time.timeScale = 1f;
        }

        private IEnumerator AnimateLevelPreviewAutoOpen()
        {
            OpenMenu(MenuID.LevelSelection);

            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(2f));

            OpenMenu(MenuID.LevelPreview);
        }

        public MenuBaseComponent OpenMenu(MenuID in_MenuID)
        {
            // Asking for the active id returns the existing top instance, without calling OnEnter
            // again or raising OnMenuOpened.
            if(m_ActiveMenuID == in_MenuID)
            {
                return  m_ActiveMenus.Peek();
            }

            MenuData data = GetMenuData(in_MenuID);
            // An unknown id, or an entry without a prefab, returns null and leaves the stack,
            // history and active id untouched.
            if(data != null && data.prefab != null)
            {
                IMenu prevMenu = m_ActiveMenus.Count > 0 ? m_ActiveMenus.Peek() : null;

                if(prevMenu != null)
                {
                    // A previous menu flagged to close when another opens is destroyed and never
                    // recorded in history. Otherwise its id is pushed to history if that is
                    // enabled, and it is destroyed only when the new menu is exclusive, so a
                    // non-exclusive new menu stacks above it.
                    if(prevMenu.ShouldCloseIfOtherOpen())
                    {
                        prevMenu.OnExit();
                        Destroy(m_ActiveMenus.Pop().gameObject);
                    }
                    else
                    {
                        if(prevMenu.IsHistoryEnabled())
                        {
                            m_History.Push(prevMenu.GetID());
                        }

                        // Exclusivity is read from the prefab's component before any instance
                        // exists.
                        if(data.prefab.GetComponent<MenuBaseComponent>().IsExclusive())
                        {
                            prevMenu.OnExit();
                            Destroy(m_ActiveMenus.Pop().gameObject);
                        }
                    }
                }
                
                m_ActiveMenuID = in_MenuID;
                MenuBaseComponent newMenu = Instantiate(data.prefab).GetComponent<MenuBaseComponent>();
                m_ActiveMenus.Push(newMenu);
                newMenu.transform.SetParent(transform);
                newMenu.transform.localPosition = Vector3.zero;
                newMenu.transform.localScale = Vector3.one;
                RectTransform rectTransform = newMenu.GetComponent<RectTransform>();
                // The new menu takes this manager's rect size.
                rectTransform.sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, GetComponent<RectTransform>().sizeDelta.y);
                // OnEnter runs after the menu is parented, positioned and sized, and before
                // OnMenuOpened listeners are notified.
                newMenu.OnEnter();

                if(OnMenuOpened != null)
                {
                    OnMenuOpened(in_MenuID);
                }
                return newMenu;
            }
            return null;
        }

        public void CloseActiveMenu()
        {
            if(m_ActiveMenus.Count > 0)
            {
                // After popping, _CloseMenu sets the active id from whatever is now on top.
                MenuBaseComponent activeMenu = m_ActiveMenus.Pop();
                _CloseMenu(activeMenu);
            }
        }

        /// <summary>
        /// Removes a given menu wherever it sits in the stack. Whether it was on top is checked
        /// before removal, because only then does the active id change.
        /// </summary>
        public void CloseMenu(MenuBaseComponent in_Menu)
        {
            for(int i = 0 ; i < m_ActiveMenus.Count ; ++i)
            {
                MenuBaseComponent menu = m_ActiveMenus[i];

                if(menu == in_Menu)
                {
                    bool isTopMenu = m_ActiveMenus.Peek() == in_Menu;
                    m_ActiveMenus.RemoveAt(i);
                    _CloseMenu(in_Menu, isTopMenu);
                    break;
                }
            }
        }

        private void _CloseMenu(MenuBaseComponent in_Menu, bool in_IsActiveMenu = true)
        {
            if(in_Menu != null)
            {
                in_Menu.OnExit();

                if(OnMenuClosed != null)
                {
                    OnMenuClosed(in_Menu.GetID());
                }

                // Every close empties the whole history, so GoBack afterward has nothing to reopen
                // and just closes the top menu.
                m_History.Clear();
                Destroy(in_Menu.gameObject);

                if(in_IsActiveMenu)
                {
                    if(m_ActiveMenus.Count > 0 && m_ActiveMenus.Peek() != null)
                    {
                        m_ActiveMenuID = m_ActiveMenus.Peek().GetID();
                    }
                    else
                    {
                        m_ActiveMenuID = MenuID.NONE;
                    }
                }
            }
        }

        public void CloseAllMenus()
        {
            if(m_ActiveMenus.Count > 0)
            {
                // Loops until the stack is empty or its top entry compares equal to null.
                while(m_ActiveMenus.Count > 0 && m_ActiveMenus.Peek() != null)
                {
                    CloseActiveMenu();
                }
            }
        }

        public MenuID GetActiveMenuID()
        {
            return m_ActiveMenuID;
        }
        
        public MenuBaseComponent GetActiveMenu()
        {
            return m_ActiveMenus.Peek();
        }

        /// <summary>
        /// Goes back one step. With no history, the top menu is closed. With history, an exclusive
        /// top menu is replaced by reopening the last recorded id, and a non-exclusive one is
        /// simply closed. Nothing happens when the recorded id is the active one.
        /// </summary>
        public void GoBack()
        {
            if(m_ActiveMenus.Count > 0)
            {
                if(m_History.Count > 0)
                {
                    if(m_History.Peek() != m_ActiveMenuID)
                    {
                        if(m_ActiveMenus.Peek().IsExclusive())
                        {
                            MenuID nextMenuID = m_History.Pop();
                            // OpenMenu may push the current menu's id onto history again, and that
                            // extra entry is removed. Example: history [A] with B active and
                            // history-enabled; A is popped (count 0), OpenMenu(A) pushes B (count
                            // 1), so B is popped and history is empty.
                            int historyCount = m_History.Count;
                            OpenMenu(nextMenuID);
                            if(m_History.Count > historyCount)
                            {
                                m_History.Pop();
                            }
                        }
                        else
                        {
                            // Closing also clears the history, so a non-exclusive menu reached by
                            // going back leaves no trail.
                            CloseActiveMenu();
                        }
                    }
                }
                else
                {
                    CloseActiveMenu();
                }
            }
        }

        private MenuData GetMenuData(MenuID in_MenuID)
        {
            // Linear search; with duplicate ids the first entry in the list wins.
            foreach(MenuData data in m_Menus)
            {
                if(data.id == in_MenuID)
                {
                    return data;
                }
            }
            return null;
        }

        public static MenuManager Instance()
        {
            // Null before any manager has run Awake, and after the registered one is destroyed.
            return g_Instance;            
        }
    }

    [Serializable]
    public class MenuData
    {
        public MenuID       id;
        public Transform    prefab;
    }
}
