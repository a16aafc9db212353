/*
 * Tracks whether a level is being played and whether it is paused, and drives the global time
 * scale for fast forward. Start and continuing after defeat set the running flag, while level
 * completion and failure clear it. Pause and resume go through PauseManager's GamePaused type, and
 * the Escape key or loss of app focus open the pause menu through MenuManager. Leaving a level
 * resets UnitManager, tells MenuManager which menu to target, and loads the menu scene.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DorneBex.Utils;
using DorneBex.BaF.Units;
using DorneBex.BaF.UI;
using DorneBex.BaF.UnityServices;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// Overall lifecycle and general operating states.
	/// </summary>
	public class GameLoop : MonoBehaviour
	{
		public enum GameState
		{
			Intro,
			Ingame,
			GameOver,
			Outro,
			Paused,
			Menu
		}

		private static GameLoop g_Instance = null;

		private bool m_IsPaused = false;
		private bool m_IsGameRunning = false;

		[SerializeField] private float m_FastForwardTimeScale = 1.5f;
		private float m_CurrentTimeScale = 1;

		public delegate void DelegateFastForwardEnabled(bool in_Enabled);
		public static event DelegateFastForwardEnabled OnFastForwardEnabled;

		public static GameLoop Instance()
		{
			return g_Instance;
		}

		private void Awake()
		{
			// A second copy disables itself instead of being destroyed, so it stops getting Update
			// and its OnDisable unsubscribes it from level events, while the first keeps the
			// static slot.
			if(g_Instance == null)
			{
				g_Instance = this;
			}
			else
			{
				// Only one instance of this class can exist.
				enabled = false;
				return;
			}
		}

		private void Start()
		{
			m_IsGameRunning = true;
		}

		private void OnEnable()
		{
			// Removing before adding keeps a handler from being registered twice when the
			// component is enabled again, since C# events accept duplicate subscriptions.
			Level.OnLevelCompleted -= OnLevelCompleted;
			Level.OnLevelCompleted += OnLevelCompleted;
			Level.OnLevelFailed -= OnLevelFailed;
			Level.OnLevelFailed += OnLevelFailed;
			Level.OnLevelContinuedAfterDefeat -= OnLevelContinuedAfterDefeat;
			Level.OnLevelContinuedAfterDefeat += OnLevelContinuedAfterDefeat;
		}

		private void OnDisable()
		{
			Level.OnLevelContinuedAfterDefeat -= OnLevelContinuedAfterDefeat;
			Level.OnLevelCompleted -= OnLevelCompleted;
			Level.OnLevelFailed -= OnLevelFailed;
		}

		// We use update to catch the OS' back button, because there's no
		// simpler, lower level KeyDown event we can subscribe to.
		private void Update()
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				// If Level.instance is null, we're in the main menu. We don't want a dialog to show up there.
				if(Level.Instance() != null && Level.Instance().running)
				{
					MenuManager.Instance().OpenMenu(MenuID.Pause);
				}
			}
		}

		void OnApplicationFocus(bool in_FocusStatus)
		{
			if(in_FocusStatus == false)
			{
				// Losing focus while a menu is already open or after the level has ended does
				// nothing, so the open menu is not replaced.
				if(!MenuManager.Instance().isMenuActive && m_IsGameRunning)
				{
					MenuManager.Instance().OpenMenu(MenuID.Pause);	
				}
			}
		}

		public void PauseGame()
		{
			PauseManager.SetPauseEnabled(PauseManager.PauseType.GamePaused, true);
			m_IsPaused = true;
		}

		public void ResumeGame()
		{
			PauseManager.SetPauseEnabled(PauseManager.PauseType.GamePaused, false);
			m_IsPaused = false;
		}
		public void RestartLevel()
		{
			// The current level file is handed to LevelManager before leaving, and BackToMenu then
			// targets the loading screen instead of the main menu.
			LevelManager.Instance.AutoLoadLevel(Level.Instance().CurrentLevelFile);

			BackToMenu(MenuID.LoadingScreen);

			string eventName = UnityAnalyticsIntegration.EVENT_LEVEL_RESTARTED;
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			// Level.Instance() is still read after BackToMenu because SceneManager.LoadScene does
			// not unload the current scene immediately; level 3 is sent as "Level_3".
			parameters.Add(UnityAnalyticsIntegration.PARAMETER_LEVEL_ID, "Level_" + Level.Instance().currentLevelNumber);

			UnityAnalyticsIntegration.CustomEvent(eventName, parameters);
		}

		public void TogglePause()
		{
			// The choice rests on this class's own m_IsPaused flag, not on PauseManager's state.
			if(!m_IsPaused)
			{
				PauseGame();
			}
			else
			{
				ResumeGame();
			}
		}

		public void ToggleFastForward()
		{
			// A frozen time scale of 0 is left as it is, and the call is ignored.
			if(Time.timeScale == 0)
			{
				return;
			}
			// Flips between 1 and m_FastForwardTimeScale: with the default 1.5, the scale goes
			// from 1 to 1.5 and back to 1 on the next call.
			m_CurrentTimeScale = (m_CurrentTimeScale == 1 ? m_FastForwardTimeScale : 1);
			Time.timeScale = m_CurrentTimeScale;

			if(OnFastForwardEnabled != null)
			{
				// Listeners get true whenever the new scale is anything other than 1.
				OnFastForwardEnabled(m_CurrentTimeScale != 1);
			}
		}

		public void EnableFastForward()
		{
			if(Time.timeScale == 0)
			{
				return;
			}
			m_CurrentTimeScale = m_FastForwardTimeScale;
			Time.timeScale = m_CurrentTimeScale;
			if(OnFastForwardEnabled != null)
			{
				OnFastForwardEnabled(true);
			}
		}
		public void DisableFastForward()
		{
			// Listeners are told false before the frozen-time check, so they are notified even
			// when the time scale stays at 0.
			if(OnFastForwardEnabled != null)
			{
				OnFastForwardEnabled(false);
			}
			if(Time.timeScale == 0)
			{
				return;
			}
			m_CurrentTimeScale = 1;
			Time.timeScale = m_CurrentTimeScale;
		}

		public void BackToMenu(MenuID in_Menu = MenuID.MainMenu)
		{
			// A missing manager is logged and skipped, so the menu scene still loads.
			if(UnitManager.Instance() != null)
			{
				UnitManager.Instance().Reset();
			}
			else
			{
				Debug.Log("GameLoop.BackToMenu(): UnitManager is gone. :(");
			}

			if(MenuManager.Instance() != null)
			{
				MenuManager.Instance().targetMenuID = in_Menu;
			}
			else
			{
				Debug.Log("GameLoop.BackToMenu(): MenuManager is gone. :(");
			}
			SceneManager.LoadScene("menu");
		}

		private void OnQuitDialogResult(ModalDialog in_Dialog, ModalDialogResult in_ResultType)
		{
			try
			{
				// Resume runs for every answer, so the game unpauses whether or not the player
				// leaves.
				ResumeGame();
				if(in_ResultType == ModalDialogResult.Yes)
				{
					BackToMenu();
				}
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnLevelLoaded()
		{
			try
			{
				m_IsGameRunning = true;
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnLevelCompleted ()
		{
			// Exceptions in these level event callbacks go to ExceptionHandler instead of reaching
			// the code that raised the event.
			try
			{
				Debug.Log("Victory!!");
				m_IsGameRunning = false;
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnLevelFailed ()
		{
			try
			{
				m_IsGameRunning = false;
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void OnLevelContinuedAfterDefeat()
		{
			try
			{
				m_IsGameRunning = true;
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		public bool IsPaused()
		{
			return m_IsPaused;
		}

		public bool IsGameRunning()
		{
			// Running means a level is in progress and not paused through PauseGame or
			// TogglePause.
			return !m_IsPaused && m_IsGameRunning;
		}
	}
}
