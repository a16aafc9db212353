/*
 * Settings menu that mirrors the persisted sound, music and language choices in toggle buttons and
 * writes changes back through PersistenceManager. OnEnter sets each toggle's state and subscribes
 * its handler, and OnExit unsubscribes the sound and music handlers. The close button fires a
 * Close animator trigger, and OnCloseAnimationFinished returns to the previous menu.
 */
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;
using UnityEngine.UI;
using I2.Loc;

namespace DorneBex.BaF.UI
{
	public class SettingsMenu : MenuBaseComponent
	{
		#region MEMBERS

		[System.Serializable]
		public struct LanguageToggleData
		{
			public ToggleButton toggleButton;
			public string languageCode;
		}

		[SerializeField] ToggleButton m_SoundToggle;
		[SerializeField] ToggleButton m_MusicToggle;
		[SerializeField] LanguageToggleData[] m_LanguageToggles;
		[SerializeField] Text m_VersionLabel;

		#endregion

		#region API METHODS

		public override void OnEnter() 
		{
			base.OnEnter();

			// Each language toggle is active only if its code equals the current language code;
			// removing before adding keeps one subscription across repeated entries.
			for(int i = 0; i < m_LanguageToggles.Length; i++)
			{
				m_LanguageToggles[i].toggleButton.OnToggled -= OnLanguageToggled;
				m_LanguageToggles[i].toggleButton.OnToggled += OnLanguageToggled;
				m_LanguageToggles[i].toggleButton.active = m_LanguageToggles[i].languageCode == LocalizationManager.CurrentLanguageCode;
			}

			m_SoundToggle.active = PersistenceManager.IsSoundEnabled();
			m_SoundToggle.OnToggled -= OnSoundToggled;
			m_SoundToggle.OnToggled += OnSoundToggled;

			m_MusicToggle.active = PersistenceManager.IsMusicEnabled();
			m_MusicToggle.OnToggled -= OnMusicToggled;
			m_MusicToggle.OnToggled += OnMusicToggled;

			m_VersionLabel.text = GameParams.globalParameters.appVersion;
		}

		public override void OnExit() 
		{
			base.OnExit();

			m_SoundToggle.OnToggled -= OnSoundToggled;
			m_MusicToggle.OnToggled -= OnMusicToggled;
		}
		
		public override void OnUpdate() 
		{
            base.OnUpdate();
        }

		#endregion

		public void OnCloseButtonClicked()
		{
			GetComponent<Animator>().SetTrigger("Close");
		}

		public void OnCloseAnimationFinished()
		{
			MenuManager.Instance().GoBack();
		}

		public void OnHelpButtonClicked()
		{
			MenuManager.Instance().OpenMenu(MenuID.Help);
		}

		public void OnAboutButtonClicked()
		{
			MenuManager.Instance().OpenMenu(MenuID.Credits);
		}

		void OnLanguageToggled(ToggleButton in_ToggleButton, bool in_Value)
		{
			// Deactivates every other language toggle so they behave as one choice, and stores the
			// code of the toggled button's entry whatever in_Value is; the toggled button's own
			// state is not changed here.
			for(int i = 0; i < m_LanguageToggles.Length; i++)
			{
				if(m_LanguageToggles[i].toggleButton != in_ToggleButton)
				{
					m_LanguageToggles[i].toggleButton.active = false;
					continue;
				}
				PersistenceManager.SetCurrentLanguage(m_LanguageToggles[i].languageCode);
			}
		}

		void OnSoundToggled(ToggleButton in_ToggleButton, bool in_Value)
		{
			PersistenceManager.SetSoundEnabled(in_Value);
		}
		
		void OnMusicToggled(ToggleButton in_ToggleButton, bool in_Value)
		{
			PersistenceManager.SetMusicEnabled(in_Value);
		}
	}
}
