using UnityEngine;

namespace DorneBex.BaF.UI
{
	public class GameHUD : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Callback for the <code>OnVisibilityChanged</code> event.
		/// </summary>
		/// <param name="in_Visible">New visible.</param>
		public delegate void DelegateGameHudVisibilityChanged(bool in_Visible);

		/// <summary>
		/// Triggered when the game hud visibility changes.
		/// </summary>
		public static event DelegateGameHudVisibilityChanged OnVisibilityChanged;

		[SerializeField]
		private GameObject	m_GameControlButtons;
		[SerializeField]
		private GameObject	m_PollenDisplay;
		[SerializeField]
		private GameObject	m_NectarDisplay;
		[SerializeField]
		private GameObject	m_WaterDisplay;
		[SerializeField]
		private GameObject	m_DungBeetleBallDisplay;
        [SerializeField]
        private GameObject m_BlackNinjaWaspDisplay;
		[SerializeField]
		private GameObject	m_ResourceBackground3x;
		[SerializeField]
		private GameObject	m_ResourceBackground2x;
		[SerializeField]
		private CreateWorkerButton m_CreateWorkerButton;
		[SerializeField]
		private CreateWorkerButton m_CreateFighterButton;
		[SerializeField]
		private ScorpionButton m_ScorpionButton;
		[SerializeField]
		private UnityEngine.UI.Text m_LevelTitle;
		[SerializeField]
		private StartWaveButtonController m_StartWaveButton;

		private static GameHUD g_Instance = null;
		private Animator		m_Animator;
		private bool			m_IsVisible;
		#endregion

		#region Instance functions

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			// Ensures there is only one instance of the game HUD.
			if (g_Instance == null)
			{
				g_Instance 	= this;
				m_Animator 	= GetComponent<Animator>(); 
				m_LevelTitle.gameObject.SetActive(false);
			}
			else
			{
                gameObject.SetActive(false);
				Debug.Log("Deactivating additional GameHUD instance.");
			}
		}
		
		/// <summary>
		/// Initialise the instance.
		/// </summary>
		void Start ()
		{
			m_CreateWorkerButton.Initialise();
			m_ScorpionButton.Initialise();
			
			m_IsVisible 				= false;
		}
		
		void OnDestroy()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
		}
		
		/// <summary>
		/// Show the game HUD.
		/// </summary>
		public static void Show()
		{
			if (g_Instance != null)
			{
				g_Instance.m_Animator.ResetTrigger("Hide");
				g_Instance.m_Animator.SetTrigger("Show");
				
				g_Instance.m_IsVisible 		= true;

				if (OnVisibilityChanged != null)
				{
					OnVisibilityChanged(g_Instance.m_IsVisible);
				}
			}
		}
		
		/// <summary>
		/// Hide the game HUD.
		/// </summary>
		public static void Hide()
		{
			if (g_Instance != null)
			{
				g_Instance.m_Animator.ResetTrigger("Show");
				g_Instance.m_Animator.SetTrigger("Hide");
				
				g_Instance.m_IsVisible 		= false;
				
				if (OnVisibilityChanged != null)
				{
					OnVisibilityChanged(g_Instance.m_IsVisible);
				}
			}
		}
		
		/// <summary>
		/// Sets the visibility of the pollen display.
		/// </summary>
		/// <param name="in_Enabled">If set to <c>true</c> the display will be enabled.</param>
		public static void SetPollenDisplayVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
				g_Instance.m_PollenDisplay.SetActive(in_Enabled);
				g_Instance.UpdateResourceBackground();
			}
		}
		
		/// <summary>
		/// Sets the visibility of the nectar display.
		/// </summary>
		/// <param name="in_Enabled">If set to <c>true</c> the display will be enabled.</param>
		public static void SetNectarDisplayVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
				g_Instance.m_NectarDisplay.SetActive(in_Enabled);
				g_Instance.UpdateResourceBackground();
			}
		}
		
		/// <summary>
		/// Sets the visibility of the water display.
		/// </summary>
		/// <param name="in_Enabled">If set to <c>true</c> the display will be enabled.</param>
		public static void SetWaterDisplayVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
				g_Instance.m_WaterDisplay.SetActive(in_Enabled);
				g_Instance.UpdateResourceBackground();
			}
		}
		
		public static void SetScorpionButtonVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
				g_Instance.m_ScorpionButton.gameObject.SetActive(in_Enabled);
			}
		}
		
		public static void SetCreateWorkerButtonVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
				g_Instance.m_CreateWorkerButton.gameObject.SetActive(in_Enabled);
			}
		}
		
		public static void SetLevelProgressBarVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
			}
		}
		
		
		public static void SetWorkerBeeDisplayVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
			}
		}
		
		public static void SetDungBeetleBallButtonVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
				g_Instance.m_DungBeetleBallDisplay.SetActive(in_Enabled);
			}
		}

        public static void SetBlackNinjaWaspVisible(bool in_Enabled)
        {
            if (g_Instance != null)
            {
                g_Instance.m_BlackNinjaWaspDisplay.SetActive(in_Enabled);
            }
        }
		
		/// <summary>
		/// Sets the visibility of the game control buttons.
		/// </summary>
		/// <param name="in_Enabled">If set to <c>true</c> the display will be enabled.</param>
		public static void SetGameControlButtonsVisible(bool in_Enabled)
		{
			if (g_Instance != null)
			{
				g_Instance.m_GameControlButtons.SetActive(in_Enabled);
			}
		}
		
		/// <summary>
		/// Sets the state of the start wave button.
		/// </summary>
		/// <param name="in_Enabled">If set to <c>true</c> the button will be enabled.</param>
		public static void SetStartWaveButtonEnabled(bool in_Enabled)
		{
			if (g_Instance != null)
			{
				if (in_Enabled)
				{
					g_Instance.m_StartWaveButton.Activate();
				}
				else
				{
					g_Instance.m_StartWaveButton.Deactivate();
				}
			}
		}
		
		/// <summary>
		/// Shows the level title.
		/// </summary>
		/// <param name="in_Title">Title of the level.</param>
		public static void ShowLevelTitle(string in_Title)
		{
			if (g_Instance != null)
			{
				g_Instance.m_LevelTitle.text = in_Title;
				Color c = g_Instance.m_LevelTitle.color;
				c.a = 0;
				g_Instance.m_LevelTitle.color = c;
				
				g_Instance.m_LevelTitle.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Updates the resource background image.
		/// </summary>
		private void UpdateResourceBackground()
		{
			m_ResourceBackground2x.SetActive(false);
			m_ResourceBackground3x.SetActive(false);

			if (!m_WaterDisplay.activeSelf)
			{
				if (m_NectarDisplay.activeSelf || m_PollenDisplay.activeSelf)
				{
					m_ResourceBackground2x.SetActive(true);
				}
			}
			else
			{
				m_ResourceBackground3x.SetActive(true);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// isVisible is set to <c>true</c> when the hud is displayed.
		/// </summary>
		public static bool isVisible
		{
			get
			{
				if (g_Instance != null)
				{
					return g_Instance.m_IsVisible;
				}
				else
				{
					return false;
				}
			}
		}
		#endregion
	}
}
