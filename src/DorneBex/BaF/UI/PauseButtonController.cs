/*
 * Handles the in-game pause button. Clicking it asks the menu manager to open the pause menu, and
 * any exception raised is passed to the shared exception handler instead of propagating.
 */
using System;
using DorneBex.BaF.Game;
using DorneBex.Utils.Gestures;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Description: Controller for the pause button in the game
    /// </summary>
    public class PauseButtonController : MonoBehaviour
    {
        private bool m_GamePaused = false;

        private void Start()
        {
        }

        private void OnDestroy()
        {
        }

        public void OnPauseButtonClicked()
        {
            try
            {
                MenuManager.Instance().OpenMenu(MenuID.Pause);
            }
            catch (Exception e)
            {
                Utils.ExceptionHandler.HandleException(e);
            }
        }
    }
}
