/*
 * Forwards the four animation-event callbacks to the nearest Character in this object's parents,
 * so animation events raised on this object reach the Character's visibility flags. Any exception
 * from a forwarded call is passed to ExceptionHandler.
 */
using System;
using UnityEngine;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	public class CharacterAnimationEventRelay : MonoBehaviour, ICharacterAnimationEventListener
	{
		private Character m_Character;

		private void Awake()
		{
			// GetComponentInParent also searches this object itself. If no Character is found,
			// only an error is logged, and each later callback throws a NullReferenceException
			// inside its try block, which goes to ExceptionHandler.
			m_Character = GetComponentInParent<Character>();
			if ( m_Character == null )
			{
				Debug.LogError( "No character component found!" );
			}
		}

		public void OnCharacterMoveInFinished()
		{
			try
			{
				m_Character.OnCharacterMoveInFinished();
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}

		public void OnCharacterMoveOutFinished()
		{
			try
			{
				m_Character.OnCharacterMoveOutFinished();
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}

		public void OnSpeechBoxMoveInFinished()
		{
			try
			{
				m_Character.OnSpeechBoxMoveInFinished();
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}

		public void OnSpeechBoxMoveOutFinished()
		{
			try
			{
				m_Character.OnSpeechBoxMoveOutFinished();
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}
	}
}
