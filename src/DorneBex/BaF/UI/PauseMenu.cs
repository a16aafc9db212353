/*
 * Pause menu driven by MenuBaseComponent's enter, exit and update calls. Entering pauses the game,
 * hides the HUD and highlight, lowers music to a temporary volume and shows the level's localized
 * special task. Exiting restores the highlight and music. Resume, by button or Escape, shows the
 * HUD and plays the close animation, then resumes the game and closes every menu. Other buttons
 * open submenus or yes/no dialogs for restart and return to level selection. A stored
 * HelpHintShown flag controls a one-time help hint.
 */
using UnityEngine;
using UnityEngine.UI;

using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UnityServices;

using I2.Loc;

namespace DorneBex.BaF.UI 
{
	public class PauseMenu : MenuBaseComponent
	{
		#region --------------- Fields ----------------

		[SerializeField]
		private GameObject				m_HelpHintDisplay;

		[SerializeField]
		private GameObject				m_SpecialTaskGO;

		[SerializeField]
		private Text					m_SpecialTaskLabel;

		/// <summary>
		/// Set when a close starts, so repeated Escape presses or resume clicks cannot start a
		/// second close; reset on every OnEnter.
		/// </summary>
		private bool					m_Exiting					= false;
		/// <summary>
		/// Set by OnCloseAnimationFinished; Close waits on it before running its action.
		/// </summary>
		private	bool					m_CloseAnimationFinished	= false;
		private int						m_AudioSourceID				= -1;

		/// <summary>
		/// Temporary music volume applied on enter, undone by RestoreOriginalVolume on exit.
		/// </summary>
		[SerializeField]
		private float					m_MusicVolume				= 0.5f;

		#endregion



		#region --------------- MenuBaseComponent methods ---------------

		public override void OnEnter()
		{
			// Hide help hint display
			m_HelpHintDisplay.SetActive(false);

			GameLoop.Instance().PauseGame();

			m_CloseAnimationFinished	= false;
			m_Exiting					= false;

			// Before opening the menu notify the HUD
			GameHUD.Hide();

			// Hide Highlight
			HighlightController.Instance.gameObject.SetActive(false);

			// Set background music volume
			if(PersistenceManager.IsMusicEnabled())
			{
				var list = Audio.AudioManager.GetActiveAudioSourceControllers(Audio.SoundCategory.CategoryType.Music);

				foreach(var source in list)
				{
					source.SetTemporaryVolume(m_MusicVolume);
				}
			}

			// Update special task
			string specialTaskText;

			// An empty or missing translation hides the special task object; the label text is
			// assigned either way.
			LocalizationManager.TryGetTermTranslation(Level.Instance().CurrentLevelFile.ratingCriteria.specialTaskDescription, out specialTaskText, rectifyLanguage: false);

			m_SpecialTaskGO.SetActive(!string.IsNullOrEmpty(specialTaskText));

			m_SpecialTaskLabel.text = specialTaskText;
		}

		public override void OnExit()
		{
			HighlightController.Instance.gameObject.SetActive(true);

			// Reset music volume
			if(PersistenceManager.IsMusicEnabled())
			{
				var list = Audio.AudioManager.GetActiveAudioSourceControllers(Audio.SoundCategory.CategoryType.Music);

				foreach(var source in list)
				{
					source.RestoreOriginalVolume();
				}
			}
		}

		public override void OnUpdate ()
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				OnResumeButtonClicked();
			}
		}

		#endregion



		#region --------------- Button events / notifications ---------------

		private delegate void DelegateAction();

		private System.Collections.IEnumerator Close(DelegateAction in_Action)
		{
			if(m_Exiting)
			{
				yield break;
			}

			// Hide help hint if not already done
			if(m_HelpHintDisplay.activeSelf && !PersistenceManager.GetBool("HelpHintShown"))
			{
				// The hint is still showing and has never been acknowledged through the help
				// button, so it animates out along with the menu.
				m_HelpHintDisplay.GetComponent<Animator>().SetTrigger("Hide");
			}

			m_Exiting = true;

			GetComponent<Animator>().SetTrigger("Close");

			float elapsedTime = 0.0f;

			// Waits for the close animation to report finishing, but gives up after one second of
			// Time.unscaledDeltaTime, which keeps advancing even when Time.timeScale is zero.
			while(!m_CloseAnimationFinished && elapsedTime < 1.0f)
			{
				elapsedTime += Time.unscaledDeltaTime;
				yield return new WaitForEndOfFrame();
			}

			// Runs the deferred action, such as ResumeButtonAction, once the animation has
			// finished or the timeout has passed.
			in_Action();
		}

		public void ResumeButtonAction()
		{
			GameLoop.Instance().ResumeGame();
			MenuManager.Instance().CloseAllMenus();
		}

		public void OnCloseAnimationFinished()
		{
			try
			{
				m_CloseAnimationFinished = true;
			}
			catch(System.Exception exception)
			{
				Utils.ExceptionHandler.HandleException(exception);
			}
		}

		public void OnOpenAnimationFinished()
		{
			// Shows the hint after every open until the help button has been used once.
			if(!PersistenceManager.GetBool("HelpHintShown"))
				m_HelpHintDisplay.SetActive(true);
		}

		public void OnShopButtonClicked()
		{
			MenuManager.Instance().OpenMenu(MenuID.Shop);
		}

		public void OnResearchButtonClicked()
		{
			MenuManager.Instance().OpenMenu(MenuID.Research);
		}

		public void OnSettingsButtonClicked()
		{
			MenuManager.Instance().OpenMenu(MenuID.Settings);
		}

		public void OnExitButtonClicked()
		{
			ModalDialogManager.Create(OnExitDialogResult, ButtonConfigType.YesNo, ScriptLocalization.ModalDlg_ReturnToMenu.Message);
		}

		public void OnHelpButtonClicked()
		{
			if(m_HelpHintDisplay.activeSelf)
			{
				m_HelpHintDisplay.GetComponent<Animator>().SetTrigger("Hide");
				// Storing the flag stops the hint from appearing in later pauses.
				PersistenceManager.Store("HelpHintShown", true);
			}

			MenuManager.Instance().OpenMenu(MenuID.Help);
		}

		public void OnRestartButtonClicked()
		{
			ModalDialogManager.Create(OnRestartDialogResult, ButtonConfigType.YesNo, ScriptLocalization.ModalDlg_RestartLevel.Message);
		}

		public void OnResumeButtonClicked()
		{
			// Before closing the menu notify the HUD
			GameHUD.Show();

			StartCoroutine(Close(ResumeButtonAction));
		}

		#endregion



		#region --------------- Dialog results ---------------

		private void OnRestartDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			try
			{
				if(in_Result == ModalDialogResult.Yes)
				{
					// Menus close before the restart; an exception from either step goes to
					// ExceptionHandler.
					MenuManager.Instance().CloseAllMenus();
					GameLoop.Instance().RestartLevel();
				}
			}
			catch(System.Exception exception)
			{
				Utils.ExceptionHandler.HandleException(exception);
			}
		}

		private void OnExitDialogResult(ModalDialog in_Dialog, ModalDialogResult in_Result)
		{
			if(in_Result == ModalDialogResult.Yes)
			{
				MenuManager.Instance().CloseAllMenus();
				// Ends the pause before returning to level selection, the same way the resume path
				// does.
				GameLoop.Instance().ResumeGame();
				GameLoop.Instance().BackToMenu(UI.MenuID.LevelSelection);
			}
		}

		#endregion
	}
}
