/*
 * Turns the scene's cinema mode on and off through static calls that drive an Animator with "In"
 * and "Out" triggers. The calls also show or hide a set of buttons. The single instance is stored
 * when Start runs, so the static methods work only after that. Each scene load forces cinema mode
 * off.
 */
using UnityEngine;
using DorneBex.Utils;

namespace DorneBex.BaF.UI {
	[RequireComponent( typeof( Animator ) )]
	public class CinemaModeController : MonoBehaviour {
		private static CinemaModeController g_Instance;

		[SerializeField]
		private GameObject[] m_Buttons;

		private Animator m_Animator;
		private bool m_Enabled;

		void Start () {
			m_Animator = GetComponent<Animator>();

			g_Instance = this;
		}

		void OnLevelWasLoaded ( int in_Level ) {
			// Adopts this object if the stored instance is gone, for example after the previous
			// one was destroyed in the scene change.
			if ( g_Instance == null ) {
				g_Instance = this;
				m_Animator = GetComponent<Animator>();
			}

			try {
				CinemaOff();
			} catch ( System.Exception e ) {
				ExceptionHandler.HandleException( e );
			}
		}

		public static void CinemaOn () { CinemaOn( true );	}

		public static void CinemaOn ( bool in_ButtonsActive ) {
			// Clearing the opposite trigger first stops a pending "Out" from firing right after
			// "In".
			g_Instance.m_Animator.ResetTrigger( "Out" );
			g_Instance.m_Animator.SetTrigger( "In" );
			
			g_Instance.m_Enabled = true;

			if ( in_ButtonsActive ) {
				for ( int i = 0; i < g_Instance.m_Buttons.Length; ++i ) {
					g_Instance.m_Buttons[i].SetActive( true );
				}
			} else {
				for ( int i = 0; i < g_Instance.m_Buttons.Length; ++i ) {
					g_Instance.m_Buttons[i].SetActive( false );
				}
			}
		}

		public static void CinemaOff () {
			g_Instance.m_Animator.ResetTrigger( "In" );
			g_Instance.m_Animator.SetTrigger( "Out" );

			g_Instance.m_Enabled = false;
		}

		public static bool IsEnabled () {
			return g_Instance.m_Enabled;
		}
	}
}
