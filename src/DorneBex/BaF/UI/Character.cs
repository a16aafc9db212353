/*
 * Shows a dialogue character with its speech box, and types a text into the box one page at a
 * time. Talk starts the AnimateTalk coroutine, which slides the character and the box in with
 * Animator triggers and splits the text into four-line pages with a TextGenerator. It then reveals
 * each page character by character through TypedTextEffect and waits for a tap before showing the
 * next page. A tap comes from the mouse check in Update or from OnSpeechBoxClicked; both only set
 * m_TapDetected, which the coroutine reads and clears. The box's visibility flag changes only in
 * the animation-event callbacks, so typing waits on the Animator. OnTalkStarted is raised when a
 * talk begins, and OnTalkEnded only if the coroutine runs to its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.Utils;
using DorneBex.Utils.Gestures;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.UI
{
	public class Character : MonoBehaviour, ICharacterAnimationEventListener
	{
		[SerializeField] private Image m_CharacterImage;
		[SerializeField] private Text m_SpeechBoxLabel;
		[SerializeField] private TypedTextEffect m_TypedTextEffect;
		[SerializeField] private Image m_SpeechBoxContinueImage;
		[SerializeField] private Image m_SpeechBoxImage;
		[SerializeField] private Animator m_CharacterAnimator;
		[SerializeField] private Animator m_SpeechBoxAnimator;
		[SerializeField] private CharacterConfig m_Config;

		/// <summary>
		/// These defaults apply only until Initialise overwrites both values from the config.
		/// </summary>
		[SerializeField] private float m_VoicePitch = 0.9f;
		[SerializeField] private SoundType m_VoiceSound = SoundType.UI_NPC_Voice;

		/// <summary>
		/// Seconds of real time waited after each revealed character outside markup;
		/// m_SentenceDelay replaces it after '.', '?' or '!'.
		/// </summary>
		private float m_CharacterDelay = 0.025f;
		private float m_SentenceDelay = 0.5f;

		private bool m_CharacterVisible = false;
		/// <summary>
		/// Only the speech-box animation callbacks set or clear this flag. AnimateTalk loops until
		/// it is true, so the box's MoveIn animation must raise OnSpeechBoxMoveInFinished before
		/// any text is typed.
		/// </summary>
		private bool m_SpeechBoxVisible = false;
		/// <summary>
		/// AnimateTalk clears this at the start of each page and before it waits on the continue
		/// prompt. It uses the flag first to finish typing a page and then to move to the next
		/// page.
		/// </summary>
		private bool m_TapDetected = false;
		private bool m_SkipTalkAnim = false;

		public delegate void DelegateTalkStarted( Character in_Character );
		public event DelegateTalkStarted OnTalkStarted;

		public delegate void DelegateTalkEnded( Character in_Character );
		public event DelegateTalkEnded OnTalkEnded;

		private void OnEnable()
		{
			// Removing before adding leaves a single subscription even if OnEnable runs twice
			// without OnDisable in between.
			GestureManager.OnGestureDetected -= OnGestureDetected;
			GestureManager.OnGestureDetected += OnGestureDetected;
		}

		private void OnDisable()
		{
			GestureManager.OnGestureDetected -= OnGestureDetected;
			// With these flags cleared, the next talk after re-enabling moves the character and
			// the box in again instead of assuming they are on screen.
			m_CharacterVisible = false;
			m_SpeechBoxVisible = false;
			m_TapDetected = false;
			m_SkipTalkAnim = false;
		}

		void Update()
		{
			// desktop gestures
			if ( !m_TapDetected && !PauseManager.IsPaused( PauseManager.PauseType.GamePaused ) )
			{
				// Only a press that begins in this frame counts, so holding the button does not
				// register repeated taps. The check is skipped while the game is paused or while a
				// tap is already pending.
				TouchProxy priorTouch = GestureManager.Instance().GetMouseTouch();
				if ( priorTouch.mouseButtonDown && priorTouch.phase == TouchPhase.Began )
				{
					m_TapDetected = true;
				}
			}
		}

		public void Initialise( CharacterConfig in_Config )
		{
			m_Config = in_Config;
			m_CharacterImage.sprite = m_Config.sprite;

			// Only the RGB of the config's box color is taken; the alpha already on the image is
			// kept.
			float l_SpeechBoxAlpha = m_SpeechBoxImage.color.a;
			m_SpeechBoxImage.color = new Color( in_Config.speechBoxColor.r, in_Config.speechBoxColor.g, in_Config.speechBoxColor.b, l_SpeechBoxAlpha );
			m_SpeechBoxLabel.color = in_Config.fontColor;
			m_SpeechBoxContinueImage.color = in_Config.fontColor;

			if ( in_Config.sprite != null )
			{
				m_CharacterImage.enabled = true;
				// Sets the image to the sprite's native pixel size, bounds times pixels per unit:
				// a 2 x 3 unit sprite at 100 pixels per unit gives 200 x 300.
				m_CharacterImage.rectTransform.sizeDelta = new Vector2( m_Config.sprite.bounds.size.x * m_Config.sprite.pixelsPerUnit, m_Config.sprite.bounds.size.y * m_Config.sprite.pixelsPerUnit );
				m_CharacterImage.rectTransform.localPosition = new Vector3( in_Config.offset, 0, 0 );
			}
			else
				m_CharacterImage.enabled = false;

			m_VoicePitch = m_Config.voicePitch;
			m_VoiceSound = m_Config.voiceSound;
			// The config's single scale value is applied on all three axes.
			m_CharacterAnimator.transform.localScale = new Vector3( in_Config.scale, in_Config.scale, in_Config.scale );
		}

		public void Activate()
		{
			this.gameObject.SetActive( true );
			// Scale zero hides the speech box until its MoveIn animation runs; the character is
			// placed at a fixed x, keeping its y and z.
			m_SpeechBoxAnimator.transform.localScale = Vector3.zero;
			m_CharacterAnimator.transform.localPosition = new Vector3( 1576, m_CharacterAnimator.transform.localPosition.y, m_CharacterAnimator.transform.localPosition.z );
		}

		public void Deactivate()
		{
			this.gameObject.SetActive( false );
			// Deactivate applies the same reset, so the next Activate starts from the same layout.
			m_SpeechBoxAnimator.transform.localScale = Vector3.zero;
			m_CharacterAnimator.transform.localPosition = new Vector3( 1576, m_CharacterAnimator.transform.localPosition.y, m_CharacterAnimator.transform.localPosition.z );
		}

		public void EndTalk()
		{
			// end whatever animation we have
			StopAllCoroutines();

			// move speech box out
			MoveOutSpeechBox();
		}

		// CHARACTER ANIMATIONS
		public void MoveIn()
		{
			m_CharacterVisible = true;
			m_CharacterAnimator.SetTrigger( "MoveIn" ); 	// MoveInFinished() is called 
			// Clearing the opposite trigger keeps a MoveOut that is still pending from firing
			// after this MoveIn.
			m_CharacterAnimator.ResetTrigger( "MoveOut" );
		}

		public void MoveOut()
		{
			if ( m_CharacterVisible ) 						// only move out if we actually are visible
			{
				m_CharacterAnimator.SetTrigger( "MoveOut" ); 	// MoveOutFinished() is called 
				m_CharacterAnimator.ResetTrigger( "MoveIn" );
				MoveOutSpeechBox();
			}
			// The flag is cleared and the coroutines are stopped even when the character was
			// already hidden, so any running talk is cancelled.
			m_CharacterVisible = false;
			StopAllCoroutines();
		}

		// TALK ANIMATIONS
		public void Talk( string in_Text )
		{
			// Starts AnimateTalk without stopping a talk that may already be running.
			StartCoroutine( AnimateTalk( in_Text ) );
		}

		private void MoveInSpeechBox()
		{
			// Clearing the label and hiding the continue image before the box animates in keeps
			// the previous talk's last page from showing.
			m_SpeechBoxLabel.text = string.Empty;
			m_SpeechBoxContinueImage.gameObject.SetActive( false );
			m_SpeechBoxAnimator.SetTrigger( "MoveIn" );
			m_SpeechBoxAnimator.ResetTrigger( "MoveOut" );
		}

		private void MoveOutSpeechBox()
		{
			m_SpeechBoxAnimator.SetTrigger( "MoveOut" );
			m_SpeechBoxAnimator.ResetTrigger( "MoveIn" );
		}

		private IEnumerator AnimateTalk( string in_Text )
		{
			if ( OnTalkStarted != null )
				OnTalkStarted( this );

			if ( !m_CharacterVisible )
			{
				MoveIn();
			}

			// The pauses count real time, so they keep running while Time.timeScale is zero.
			yield return StartCoroutine( Pause( 0.5f ) );

			m_CharacterVisible = true;

			yield return StartCoroutine( Pause( 0.25f ) );
			if ( !m_SpeechBoxVisible )
			{
				MoveInSpeechBox();
			}

			// wait until its visible
			while ( !m_SpeechBoxVisible )
			{
				yield return new WaitForEndOfFrame();
			}

			// constraints for text
			const int LINES_PER_PAGE = 4;
			// Overflow stays on while measuring, so the generator reports every line of the text
			// and not only those that fit the box. It is set back to Truncate before anything is
			// shown.
			m_SpeechBoxLabel.verticalOverflow = VerticalWrapMode.Overflow;
			CanvasScaler scaler = GetComponentInParent<CanvasScaler>();
			float scaleFactor = Screen.width / scaler.referenceResolution.x;
			Vector2 extents = m_SpeechBoxLabel.GetComponent<RectTransform>().rect.size;
			// The lines are laid out against the label's own rect and settings, so the page breaks
			// match how the label wraps.
			TextGenerationSettings textGenerationSettings = m_SpeechBoxLabel.GetGenerationSettings( extents );
			textGenerationSettings.generateOutOfBounds = false;
			textGenerationSettings.richText = true;

			string cleanedText = in_Text;

			// create generator
			TextGenerator l_Generator = new TextGenerator();
			// provide settings and text to generator
			l_Generator.Populate( cleanedText, textGenerationSettings );
			// get the lines
			UILineInfo[] l_Lines = l_Generator.GetLinesArray();
			// build a list of pages
            string[] pages = new string[Mathf.CeilToInt((float)l_Lines.Length / (float)LINES_PER_PAGE)];
			// Tells the next page that this page was cut short; rewindLength counts the characters
			// stepped back.
			bool rewind = false;
			int rewindLength = 0;
			for ( int pageIndex = 0; pageIndex < pages.Length; pageIndex++ )
			{
				int endIndex = pageIndex + 1 >= pages.Length ? cleanedText.Length : l_Lines[ ( pageIndex + 1 ) * LINES_PER_PAGE ].startCharIdx;
				int startIndex = l_Lines[ pageIndex * LINES_PER_PAGE ].startCharIdx;

				if ( rewind == true )
				{
					// This moves the start back to the cut made on the previous page: with an end
					// of 40 and a '<' at 32, the scan steps back 7, so this page starts at 40 - (7
					// + 1) = 32.
					startIndex -= rewindLength + 1;
				}

				rewindLength = 0;

				// rewind through page to end tag if we have one before length
				int loopIndex = endIndex - 1;
				rewind = true;
				// Scans backward from the page end. A '/' (as in a closing tag) or reaching the
				// page start cancels the cut. Meeting a '<' first means an opening tag with no '/'
				// after it on the page, so the page is cut before that tag.
				while ( cleanedText[ loopIndex ] != '<' && loopIndex >= startIndex )
				{
					loopIndex--;
					rewindLength++;

					// rewind stops when we find a closing tag
					if ( cleanedText[ loopIndex ] == '/' )
					{
						rewind = false;
						break;
					}
					else if ( (loopIndex == startIndex) && cleanedText[loopIndex] != '<' )
					{
						rewind = false;
						break;
					}
				}

				// rewind
				if ( rewind == true )
				{
					// The page now ends just before the '<', and the tag with its following text
					// moves to the next page.
					endIndex = loopIndex;
				}

                // add to pages
                pages[ pageIndex ] = cleanedText.Substring(startIndex, endIndex - startIndex);
			}
			// turn overflow off again
			m_SpeechBoxLabel.verticalOverflow = VerticalWrapMode.Truncate;

			// loop over the pages displaying a sentence at a time
			int pageStartedTalkingFrom = 0;
			// Pages are shown in order, and each waits for a tap before the next one.
			for ( int pageIndex = pageStartedTalkingFrom; pageIndex < pages.Length; pageIndex++ )
			{
				string page = pages[ pageIndex ];
				m_SpeechBoxContinueImage.gameObject.SetActive( false );
				m_SpeechBoxLabel.text = page;
				m_TypedTextEffect.CharacterCount = 0;
				// Clearing the flag here means a tap made before this page appeared does not skip
				// its typing.
				m_TapDetected = false;

				// While this is set, characters between '<' and '>' are revealed with no delay, so
				// markup costs no typing time.
				bool tagActive = false;
				// loop over text on page
				for ( int characterIndex = 0; characterIndex < page.Length; characterIndex++ )
				{
					// wait for gameplay to restart
					while ( PauseManager.IsPaused( PauseManager.PauseType.GamePaused )
						|| PauseManager.IsPaused( PauseManager.PauseType.NonExclusiveMenu )
						|| PauseManager.IsPaused( PauseManager.PauseType.ModalDialog ) )
					{
						// Typing holds while the game is paused or a non-exclusive menu or modal
						// dialog is open.
						yield return new WaitForEndOfFrame();
					}
					// A tap during typing reveals the whole page at once and drops to the same
					// wait for a tap that ends normal typing.
					if ( m_TapDetected )
					{
						m_SpeechBoxLabel.text = page;
						m_TypedTextEffect.CharacterCount = page.Length;
						m_SpeechBoxContinueImage.gameObject.SetActive( pageIndex + 1 < pages.Length );
						break;
					}
					// Shows characters up to and including the current one.
					m_TypedTextEffect.CharacterCount = characterIndex + 1;
					char character = page[ characterIndex ];
					bool endOfSentence = ( character == '.' || character == '?' || character == '!' );
					if ( endOfSentence )
					{
						// The character's voice sound is stopped at each sentence end and again
						// when the page is done.
						AudioManager.StopAllSounds( m_VoiceSound );
					}
					if ( character == '<' )
					{
						tagActive = true;
					}
					if ( character == '>' )
					{
						tagActive = false;
					}
					// only wait if we're not reading markup
					if ( !tagActive )
					{
						yield return Pause( endOfSentence ? m_SentenceDelay : m_CharacterDelay );
					}
				}

				AudioManager.StopAllSounds( m_VoiceSound );
				
				// show continue
				m_SpeechBoxContinueImage.gameObject.SetActive( true );
				// Cleared again, so the tap that finished typing does not also advance the page.
				m_TapDetected = false;
				while ( !m_TapDetected )
				{
					yield return new WaitForEndOfFrame();
				}
			}

			// The box is moved out only if its move-in finished and it has not already left.
			if ( m_SpeechBoxVisible )
			{
				MoveOutSpeechBox();
			}

			// The short pause gives the box time to start leaving before listeners hear that the
			// talk ended.
			yield return StartCoroutine( Pause( 0.2f ) );

			if ( OnTalkEnded != null )
				OnTalkEnded( this );
		}

		/// <summary>
		/// Removes every "&lt;o&gt;" and "&lt;/o&gt;" tag. Indices are gathered in ascending order
		/// and removed from the last one back, so earlier indices stay valid:
		/// "a&lt;o&gt;b&lt;/o&gt;" becomes "ab".
		/// </summary>
		private string CleanText( string in_Text )
		{
			List<int> indicesToRemove = new List<int>();

			string cleaned = in_Text;

			// find $open$ and $close$ markup
			for ( int index = 0; index < in_Text.Length; index++ )
			{
				if ( in_Text[ index ] == '<'
					&& in_Text.Length >= index + 4
					&& in_Text.Substring( index, 4 ) == "</o>" )
				{
					for ( int offset = 0; offset < 4; offset++ )
					{
						indicesToRemove.Add( index + offset );
					}
				}

				if ( in_Text[ index ] == '>'
					&& index >= 2
					&& in_Text.Substring( index - 2, 3 ) == "<o>" )
				{
					for ( int offset = 2; offset >= 0; offset-- )
					{
						indicesToRemove.Add( index - offset );
					}
				}
			}

			for ( int index = indicesToRemove.Count - 1; index >= 0; index-- )
			{
				cleaned = cleaned.Remove( indicesToRemove[ index ], 1 );
			}

			return cleaned;
		}

		private IEnumerator Pause( float in_Seconds )
		{
			// Waits in real time and yields one frame per check, so a zero Time.timeScale does not
			// stretch the wait.
			float pauseEndTime = Time.realtimeSinceStartup + in_Seconds;
			while ( Time.realtimeSinceStartup < pauseEndTime )
			{
				yield return 0;
			}
		}

		void OnGestureDetected( Gesture in_Gesture )
		{
			try
			{
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}

		// INTERACTION
		public void OnSpeechBoxClicked()
		{
			try
			{
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
			m_TapDetected = true;
		}

		// ANIMATION EVENT CALLBACKS
		public void OnCharacterMoveInFinished()
		{
			try
			{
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
				// Setting this lets AnimateTalk leave its wait loop and start typing.
				m_SpeechBoxVisible = true;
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
				// Cleared once the box is off screen, so the next talk moves it in again.
				m_SpeechBoxVisible = false;
			}
			catch ( Exception exception )
			{
				ExceptionHandler.HandleException( exception );
			}
		}
	}
}
