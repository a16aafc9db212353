/*
 * Runs one scene-wide dialog with a left and a right Character through static calls that set them
 * up, make them talk, show, hide and end. The first instance to Awake becomes g_Instance and later
 * ones deactivate themselves. Every static method goes through g_Instance, so an instance must
 * have woken before any call. Talk subscribes to the character's OnTalkEnded, and
 * OnCharacterTalkEnded unsubscribes and raises the static OnTalkEnded with the matching Side.
 * m_IsActive records whether a dialog or a talk is under way.
 */
using System;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	public class CharacterDialog : MonoBehaviour
	{
		public enum Side { Left, Right };

		[SerializeField] private Character m_LeftCharacter;
		[SerializeField] private Character m_RightCharacter;

		private Canvas m_Canvas;
		private int m_SortingOrder;

		public delegate void DelegateTalkStarted( Side in_Side );
		public static event DelegateTalkStarted OnTalkStarted;

		public delegate void DelegateTalkEnded( Side in_Side );
		public static event DelegateTalkEnded OnTalkEnded;

		private bool m_IsActive = false;

		private static CharacterDialog g_Instance = null;

		// MONO BEHAVIOUR
		private void Awake()
		{
			if ( g_Instance == null )
			{
				g_Instance = this;
			}
			else
			{
				gameObject.SetActive( false );
			}
		}

		private void Start()
		{
			m_Canvas = GetComponent<Canvas>();
			// Keeps the authored sorting order so Update can restore it after a pause.
			m_SortingOrder = m_Canvas.sortingOrder;
		}

		private void Update()
		{
			if ( GameLoop.Instance() != null )
			{
				if ( GameLoop.Instance().IsPaused() )
				{
					// While the game loop is paused the canvas moves to sorting order 7; comparing
					// first avoids writing the value every frame.
					if ( m_Canvas.sortingOrder == m_SortingOrder )
					{
						m_Canvas.sortingOrder = 7;
					}
				}
				else
				{
					if ( m_Canvas.sortingOrder != m_SortingOrder )
					{
						m_Canvas.sortingOrder = m_SortingOrder;
					}
				}
			}
		}

		// PUBLIC STATIC METHODS
		public static void StartDialog( CharacterConfig in_LeftConfig = null, CharacterConfig in_RightConfig = null )
		{
			// A StartDialog call while a dialog is active is ignored, configs included.
			if ( !g_Instance.m_IsActive )
			{
				SetCharacter( Side.Left, in_LeftConfig );
				SetCharacter( Side.Right, in_RightConfig );
				g_Instance.m_IsActive = true;
			}
		}

		public static void EndDialog()
		{
			GetCharacter( Side.Left ).Deactivate();
			GetCharacter( Side.Right ).Deactivate();

			// Without these removals, a talk still finishing could raise the static OnTalkEnded
			// after the dialog has ended.
			GetCharacter( Side.Left ).OnTalkEnded -= g_Instance.OnCharacterTalkEnded;
			GetCharacter( Side.Right ).OnTalkEnded -= g_Instance.OnCharacterTalkEnded;

			g_Instance.m_IsActive = false;
		}

		public static void EndTalk( Side in_Side )
		{
			// The handler is removed before the talk is stopped, so a cancelled talk raises no
			// static OnTalkEnded.
			GetCharacter( in_Side ).OnTalkEnded -= g_Instance.OnCharacterTalkEnded;
			GetCharacter( in_Side ).EndTalk();
			g_Instance.m_IsActive = false;
		}

		public static void SetCharacter( Side in_Side, CharacterConfig in_Config )
		{
			// A null config leaves that side's character as it was and does not activate it.
			if ( in_Config != null )
			{
				CharacterDialog.GetCharacter( in_Side ).Initialise( in_Config );
				CharacterDialog.GetCharacter( in_Side ).Activate();
			}
		}

		public static void Talk( Side in_Side, string in_Text )
		{
			g_Instance.m_IsActive = true;

			GetCharacter( in_Side ).Talk( in_Text );
			// Removing before adding keeps one subscription per character across repeated Talk
			// calls.
			GetCharacter( in_Side ).OnTalkEnded -= g_Instance.OnCharacterTalkEnded;
			GetCharacter( in_Side ).OnTalkEnded += g_Instance.OnCharacterTalkEnded;
			if ( OnTalkStarted != null )
			{
				OnTalkStarted( in_Side );
			}
		}

		public static void Show( Side in_Side )
		{
			GetCharacter( in_Side ).MoveIn();
		}

		public static void Hide( Side in_Side )
		{
			GetCharacter( in_Side ).MoveOut();
		}

		private static Character GetCharacter( Side in_Side )
		{
			if ( in_Side == Side.Left )
				return g_Instance.m_LeftCharacter;

			return g_Instance.m_RightCharacter;
		}

		private void OnCharacterTalkEnded( Character in_Character )
		{
			try
			{
				in_Character.OnTalkEnded -= OnCharacterTalkEnded;
				// Any character other than the left one is reported as Right.
				Side side = ( in_Character == m_LeftCharacter ) ? Side.Left : Side.Right;
				m_IsActive = false;
				if ( OnTalkEnded != null )
				{
					OnTalkEnded( side );
				}
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}

		public static bool isActive
		{
			get { return g_Instance.m_IsActive; }
		}

		private void OnLevelWasLoaded( int in_Level )
		{
			try
			{ 
				// A scene load always ends the dialog and deactivates both characters.
				EndDialog();
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}
	}
}
