/*
 * Test harness for CharacterDialog. Start subscribes to its static talk events and starts the
 * DialogTest coroutine, and OnDestroy removes the subscriptions. The events keep m_CanContinue up
 * to date: it is cleared when a talk starts and set when it ends. DialogTest yields once and then
 * finishes, so the three serialized configs are not read anywhere shown.
 */
using System;
using System.Collections;
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.UI
{
	public class CharacterDialogSystemTest : MonoBehaviour
	{
		[SerializeField] private CharacterConfig m_MonaLisa;
		[SerializeField] private CharacterConfig m_JosephMocking;
		[SerializeField] private CharacterConfig m_JosephYawning;

		private Character m_Character;
		private bool m_CanContinue = false;

		// MONO BEHAVIOUR
		private void Start()
		{
			// Removing before adding keeps a single subscription to each static event.
			CharacterDialog.OnTalkEnded -= OnTalkEnded;
			CharacterDialog.OnTalkEnded += OnTalkEnded;
			CharacterDialog.OnTalkStarted -= OnTalkStarted;
			CharacterDialog.OnTalkStarted += OnTalkStarted;

			StartCoroutine( DialogTest() );
		}

		private void OnDestroy()
		{
			CharacterDialog.OnTalkEnded -= OnTalkEnded;
			CharacterDialog.OnTalkStarted -= OnTalkStarted;
		}

		private IEnumerator DialogTest()
		{
			// Yields one frame and ends.
			yield return null;
		}

		private IEnumerator Pause( float in_Seconds )
		{
			// Works the same as Character.Pause: a real-time wait that yields one frame per check.
			float pauseEndTime = Time.realtimeSinceStartup + in_Seconds;
			while ( Time.realtimeSinceStartup < pauseEndTime )
			{
				yield return 0;
			}
		}

		// DIALOG CALLBACKS
		private void OnTalkEnded( CharacterDialog.Side in_Side )
		{
			try
			{
				// When a character has finished talking we need to turn on the continue flag.
				m_CanContinue = true;
			}
			catch ( Exception exception )
			{
				DorneBex.Utils.ExceptionHandler.HandleException( exception );
			}
		}

		private void OnTalkStarted( CharacterDialog.Side in_Side )
		{
			try
			{
				// Character starts talking so we need to reset the continue flag.
				m_CanContinue = false;
			}
			catch ( Exception exception )
			{
				DorneBex.Utils.ExceptionHandler.HandleException( exception );
			}
		}
	}
}
