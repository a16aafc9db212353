/*
 * Drives the main menu screen: each OnEnter resets its state, shows one of two bee objects
 * depending on a completed level, and starts the background fade and a delayed research hint as
 * coroutines. Navigation handlers stop those coroutines before opening another menu through
 * MenuManager. Play either fades out to the start level on the first press ever, or plays a close
 * animation whose end opens m_TargetMenu. Debug handlers toggle unlock state in PersistenceManager
 * and then refresh their own button labels from that state. Escape and the quit button share a
 * guarded yes/no dialog that quits the application.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Config;
using DorneBex.Utils;
using System.Collections;
using System;


namespace DorneBex.BaF.UI
{
	public class MainMenu : MenuBaseComponent
	{
		[SerializeField] private Text m_VersionLabel;
		/// <summary>
		/// Menu opened by OnCloseAnimationFinished; OnEnter resets it to NONE and OnPlayPressed
		/// sets it before triggering the close animation.
		/// </summary>
		[SerializeField] private MenuID m_TargetMenu;
		[SerializeField] private Color m_ColorDefault;
		[SerializeField] private Color m_ColorDark;
		[SerializeField] private GameObject m_HoneyBee;
		[SerializeField] private GameObject m_Rambee;
		[SerializeField] private Text m_UnlockLevelsLabel;
		[SerializeField] private Text m_UnlockShopLabel;
		[SerializeField] private Text m_UnlockResearchLabel;
		[SerializeField] private GameObject m_QuitButton;
		[SerializeField] private LevelFile m_TestLevelFile;
		[SerializeField] private GameObject m_DebugButtons;

		/// <summary>
		/// Static, so it survives new instances for the whole app session; only the very first
		/// OnEnter skips the background fade-in.
		/// </summary>
		private static bool g_FirstTimeOpened = true;
		/// <summary>
		/// Read by AnimateBackgroundColor to pick direction: false fades the background in, true
		/// fades it out.
		/// </summary>
		private bool m_IsClosing;
		/// <summary>
		/// Set while a quit dialog is open so repeated Escape presses don't stack dialogs; cleared
		/// in OnQuitDialogResult.
		/// </summary>
		private bool m_QuitDialogActive;
		private bool m_LoadIntroLevel;
		private Image m_BackgroundImage;
		private CanvasGroup m_BackgroundCanvasGroup;

		/// <summary>
		/// Joined in OnEnter into "UGUI; STEAM; PAID; RIGHT_MOUSE_DRAG; ", with a trailing
		/// separator.
		/// </summary>
		private static string[] SymbolDefines = { "UGUI", "STEAM", "PAID", "RIGHT_MOUSE_DRAG" };

        //=============================================================//
        public override void OnEnter()
		{
            // Deactivating then reactivating makes Unity run the button's OnDisable and OnEnable
            // again on every entry.
            m_QuitButton.SetActive(false);
            m_QuitButton.SetActive(true);
            m_DebugButtons.SetActive(false);

            m_IsClosing = false;
			base.OnEnter();

            UpdateDebugButtonLabels();
            
            m_TargetMenu = MenuID.NONE;

			m_VersionLabel.text = GameParams.globalParameters.appVersion;

			/* Cache background (Used in AnimateBackgroundColor) */
			m_BackgroundImage = GameObject.Find("_MenuBackground").transform.FindChild("Background_Blurred").GetComponent<Image>();
			m_BackgroundCanvasGroup = GameObject.Find("_MenuBackground").transform.FindChild("Background_Blurred").GetComponent<CanvasGroup>();

            bool rambeeAvailable = PersistenceManager.IsLevelCompleted("RambeeRises");
            // Exactly one of the two bees is active: m_Rambee once "RambeeRises" is completed,
            // m_HoneyBee otherwise.
            m_Rambee.SetActive(rambeeAvailable);
            m_HoneyBee.SetActive(!rambeeAvailable);

			if( g_FirstTimeOpened == true )
			{
				g_FirstTimeOpened = false;
				m_BackgroundCanvasGroup.alpha = 1;
			}
			else
			{
				StartCoroutine( AnimateBackgroundColor() );	
			}

			StartCoroutine(OpenNotificationMenus());

            GameObject clouds = GameObject.Find("Clouds");
            Animator animator = clouds.GetComponent<Animator>();
            // Rebind resets the clouds animator to its default state so its animation starts over
            // on each entry.
            animator.Rebind();
           
			string defines = string.Empty;
			foreach (string define in MainMenu.SymbolDefines)
			{
				defines += define + "; ";
			}
            // The joined symbol list goes to the log, so the label keeps showing the app version.
            Debug.Log(defines);


        }

		//=============================================================//
		public override void OnExit()
		{
			// Stops the pending research hint and any fade so they don't act after the menu has
			// left.
			CancelInvoke();
			StopAllCoroutines();
			base.OnExit();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
			{
				ShowQuitDialog();
			}
		}

		//=============================================================//
		private IEnumerator OpenNotificationMenus()
		{
			// Waits two real-time seconds before opening the hint; any handler that calls
			// StopAllCoroutines within that window cancels it.
			if (PersistenceManager.IsNewTechnologyAvailable())
			{
				yield return StartCoroutine(  TimeUtils.WaitForSecondsUnscaled(2));
				ShowResearchHint();
				yield return null;
			}
			yield return null;
		}
		
		//=============================================================//
		private IEnumerator AnimateBackgroundColor()
		{
			// Color is a struct, so this local copy never reaches the Image; only the canvas group
			// alpha changes what is drawn.
			Color color = m_BackgroundImage.color;
			if( m_IsClosing == true )
			{
				color.a = 1;
				m_BackgroundCanvasGroup.alpha = 1;
			}
			else
			{
				color.a = 0;
				m_BackgroundCanvasGroup.alpha = 0;
			}
			
			float duration = 0.5f;
			float timer = duration;
			float interpolationValue = 0;

			while( timer > 0 )
			{
				if( m_IsClosing == false )
				{
					// Opening example with duration 0.5: after 0.25 s, timer is 0.25 and alpha is
					// 1 - 0.5 = 0.5; when closing, alpha starts at 1 and falls as timer shrinks.
					interpolationValue = 1 - (timer / duration);
				}
				else
				{
					interpolationValue = (timer / duration);
				}
				color.a = Mathf.Lerp( 0, 1, interpolationValue );
				m_BackgroundCanvasGroup.alpha = color.a;

				yield return new WaitForEndOfFrame();
				
				// Unscaled time keeps the fade running even when Time.timeScale is 0.
				timer -= Time.unscaledDeltaTime;
			}

			// Snaps to the end value because the loop exits once timer drops to zero or below,
			// before it reaches exactly 0 or 1.
			if( m_IsClosing == true )
			{
				color.a = 0;
				m_BackgroundCanvasGroup.alpha = 0;
			}
			else
			{
				color.a = 1;
				m_BackgroundCanvasGroup.alpha = 1;
			}
		}

		private void GetTutorialValue()
		{
		}

		private void UpdateTutorialButton()
		{
			GetTutorialValue();
		}

        //=============================================================//
        private void UpdateDebugButtonLabels()
        {
            if (PersistenceManager.IsFeatureUnlocked(FeatureType.Shop))
            {
                m_UnlockShopLabel.text = "Lock Shop";
            }
            else
            {
                m_UnlockShopLabel.text = "Unlock Shop";
            }

            if (PersistenceManager.IsFeatureUnlocked(FeatureType.Research))
            {
                m_UnlockResearchLabel.text = "Lock Research";
            }
            else
            {
                m_UnlockResearchLabel.text = "Unlock Research";
            }

            // Label reflects what UnlockLevelsButtonPressed will do: an empty completed-levels
            // string means levels are locked, so the button offers to unlock.
            string completedLevelsString = PersistenceManager.GetCompletedLevelsString();
            if(string.IsNullOrEmpty(completedLevelsString))
            {
                m_UnlockLevelsLabel.text = "Unlock All Levels";
            }
            else
            {
                m_UnlockLevelsLabel.text = "Lock All Levels";
            }
        }

		private void ShowResearchHint()
		{
			MenuManager.Instance().OpenMenu( MenuID.NewResearchHint );
		}

		//=============================================================//
		public void ShowQuitDialog()
		{
			if (m_QuitDialogActive == false)
			{
				m_QuitDialogActive = true;
				// The dialog result comes back through OnQuitDialogResult, which clears the guard
				// flag whatever the answer.
				ModalDialogManager.Create( OnQuitDialogResult, ButtonConfigType.YesNo, ScriptLocalization.ModalDlg_ExitGame.Message );	
			}
		}

        public void PlayTestLevelButtonPressed()
        {
            MenuManager.Instance().CloseAllMenus();
            LevelManager.Instance.LoadLevel( m_TestLevelFile, false);
            

        }
        public void UnlockLevelsButtonPressed()
        {
            string completedLevelsString = PersistenceManager.GetCompletedLevelsString();
            // Same test as UpdateDebugButtonLabels, so the action always matches the label shown.
            if(string.IsNullOrEmpty(completedLevelsString))
            {
                PersistenceManager.UnlockAllLevels();
            }
            else
            {
                PersistenceManager.LockAllLevels();
            }
            UpdateDebugButtonLabels();

        }
        public void AddHoneyDewButtonPressed()
        {
			PersistenceManager.AddHoneyDew(1000);
        }

		public void UnlockShopButtonPressed()
		{
			// Only the main Shop flag is checked; the three shop sub-features are then set to
			// match it so all four stay in step.
			if( PersistenceManager.IsFeatureUnlocked( FeatureType.Shop ) )
			{
				PersistenceManager.LockFeature( FeatureType.Shop );
				PersistenceManager.LockFeature( FeatureType.Shop_BlackNinjaWasp );
				PersistenceManager.LockFeature( FeatureType.Shop_DungBeetleBall );
				PersistenceManager.LockFeature( FeatureType.Shop_Keys );
			}
			else
			{
				PersistenceManager.UnlockFeature( FeatureType.Shop );
				PersistenceManager.UnlockFeature( FeatureType.Shop_BlackNinjaWasp );
				PersistenceManager.UnlockFeature( FeatureType.Shop_DungBeetleBall );
				PersistenceManager.UnlockFeature( FeatureType.Shop_Keys );
			}
            UpdateDebugButtonLabels();
		}

        public void UnlockResearchButtonPressed()
        {
            // Research_Permanent follows the main Research flag the same way the shop sub-features
            // follow Shop.
            if( PersistenceManager.IsFeatureUnlocked( FeatureType.Research ) )
            {
                PersistenceManager.LockFeature( FeatureType.Research );
                PersistenceManager.LockFeature( FeatureType.Research_Permanent );
            }
            else
            {
                PersistenceManager.UnlockFeature( FeatureType.Research );
                PersistenceManager.UnlockFeature( FeatureType.Research_Permanent );
            }
            UpdateDebugButtonLabels();
        }

        public void ResetProfileButtonPressed()
        {
            ModalDialogManager.Create(HandleResetProfileResult, ButtonConfigType.YesNo, "Reset all profile data?\n(You'll lose everything. Forever. Twice!)");
        }

		public void GetHoneyDewButtonPressed()
		{
			// Read-modify-write that adds 10000, unlike AddHoneyDewButtonPressed, which adds 1000
			// through AddHoneyDew.
			PersistenceManager.SetHoneyDewAmount(PersistenceManager.GetHoneyDewAmount() + 10000);
		}

        private void HandleResetProfileResult( ModalDialog in_Dialog, ModalDialogResult in_Result )
        {
            try
            {
                if( in_Result == ModalDialogResult.Yes )
                {
                    // PlayerPrefs is cleared before the profile reset; both happen only on a Yes
                    // answer.
                    PlayerPrefs.DeleteAll();
                    PersistenceManager.ResetProfile();

                }
            }
            catch( Exception exc )
            {
                // Exceptions are passed to ExceptionHandler so they don't propagate out of the
                // dialog callback.
                ExceptionHandler.HandleException( exc );
            }
        }

		public void ShowRatingDialog()
		{
			MenuManager.Instance().OpenMenu (MenuID.RateBeefense);
		}

		//=============================================================//
		public void OnPlayPressed()
		{

			CancelInvoke();
			StopAllCoroutines();
			try
			{
				// The flag is stored right after starting the fade, so only the very first press
				// on a device loads the start level directly; later presses go to level selection.
				if( PersistenceManager.GetBool( "FirstTimePlayPressed" ) == false )
				{
					ScreenFader.FadeOut ();
					// HandleFadeOutComplete removes itself from OnFadeComplete, so the start level
					// is loaded only once per fade.
					ScreenFader.OnFadeComplete += HandleFadeOutComplete;
					PersistenceManager.Store( "FirstTimePlayPressed", true );
				}
				else
				{
					GetComponentInChildren<HoneyRunAdController>().Hide();
					m_TargetMenu = MenuID.LevelSelection;
					GetComponent<Animator>().SetTrigger("Close");
					// m_IsClosing must be set before the coroutine starts so the background fades
					// out instead of in.
					m_IsClosing = true;
					StartCoroutine( AnimateBackgroundColor() );	
				}
			}
			catch( Exception exc )
			{
				ExceptionHandler.HandleException( exc );
			}
		}

		private void HandleFadeOutComplete()
		{
			MenuManager.Instance().CloseAllMenus();
			LevelManager.Instance.LoadLevel( LevelManager.Instance.startLevel, false);
			// Unsubscribing before FadeIn keeps the fade-in's own completion from calling this
			// handler again.
			ScreenFader.OnFadeComplete -= HandleFadeOutComplete;
			ScreenFader.FadeIn();
		}

		//=============================================================//
		public void OnTechPressed()
		{
			CancelInvoke();
			StopAllCoroutines();
			MenuManager.Instance().OpenMenu( MenuID.Research );
		}
		
		//=============================================================//
		public void OnShopPressed()
		{
			CancelInvoke();
			StopAllCoroutines();
			MenuManager.Instance().OpenMenu( MenuID.Shop );
		}
		
		//=============================================================//
		public void OnSettingsPressed()
		{
			CancelInvoke();
			StopAllCoroutines();
			MenuManager.Instance().OpenMenu( MenuID.Settings );
		}
		
		//=============================================================//
		public void OnHelpButtonPressed()
		{
			CancelInvoke();
			StopAllCoroutines();
			MenuManager.Instance().OpenMenu( MenuID.Help );
		}
		
		public void OnCloseAnimationFinished()
		{
			// Opens whatever OnPlayPressed chose, which is LevelSelection on that path.
			MenuManager.Instance().OpenMenu( m_TargetMenu );
		}
		
		//=============================================================//
		private void OnQuitDialogResult( ModalDialog in_Dialog, ModalDialogResult in_ResultType )
		{
			try
			{
				// Cleared before the answer is checked, so a No answer lets Escape open the dialog
				// again.
				m_QuitDialogActive = false;
				if( in_ResultType == ModalDialogResult.Yes )
				{
					Application.Quit();
				}
			}
			catch( Exception exc )
			{
				ExceptionHandler.HandleException( exc );
			}
		}

		public void OnBeeTouched()
		{
			// The integer overload excludes the upper bound, so rand is 0 or 1 with even odds,
			// picking the select or release sound.
			int rand = UnityEngine.Random.Range(0,2);
			SoundType sound = SoundType.Game_BeeSelect;
			if (rand == 1)
			{
				sound = SoundType.Game_BeeRelease;
			}
			AudioManager.PlaySound(sound, false, UnityEngine.Random.Range(0.9f, 1.2f));
		}
		
	}
}
