/*
 * Shows the end-of-level banner. While enabled, it listens for the level's completed and failed
 * events. After m_FeedbackDelay seconds it shows the victory or game-over label, fires the
 * Animator's MoveIn trigger and plays the matching sound. OnGameOverAnimationDone then reveals the
 * replay button, and the replay handler returns to level selection.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.Utils;
using DorneBex.BaF.Game;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.UI
{
	public class GameOverLabelController : MonoBehaviour 
	{		
		#region Fields
		
		[SerializeField]
		private Text			m_VictoryLabel;
		[SerializeField]
		private Text			m_GameOverLabel;
		[SerializeField]
		private Button 			m_ReplayButton;
		[SerializeField]
		private Button			m_ContinueButton;
		[SerializeField]
		private float 			m_FeedbackDelay = 0.5f;
		public bool				trigger;
		
		private bool			m_IsVictory;
		private Animator 		m_Animator;
		
		#endregion
		
		/// <summary>
		/// Both labels start hidden until a level event makes one of them visible.
		/// </summary>
		void Start () 
		{
			m_VictoryLabel.gameObject.SetActive(false);
			m_GameOverLabel.gameObject.SetActive(false);
			m_Animator = GetComponent<Animator>();
		}
		
		void Update () 
		{
			// Setting the public trigger field, for example from the Inspector, runs the failure
			// path once on the next frame and then clears itself.
			if (trigger)
			{
				trigger = false;
				OnLevelFailed();
			}
		}
		
		void OnEnable()
		{
			// Removing before adding keeps a repeated OnEnable from registering the handlers
			// twice, so one level event never schedules the banner twice.
			Level.OnLevelCompleted	-= new Level.DelegateLevelCompleted(OnLevelCompleted);
			Level.OnLevelFailed		-= new Level.DelegateLevelFailed(OnLevelFailed);
			Level.OnLevelCompleted	+= new Level.DelegateLevelCompleted(OnLevelCompleted);
			Level.OnLevelFailed		+= new Level.DelegateLevelFailed(OnLevelFailed);
		}
		
		void OnDisable()
		{
			Level.OnLevelCompleted 	-= new Level.DelegateLevelCompleted(OnLevelCompleted);
			Level.OnLevelFailed 	-= new Level.DelegateLevelFailed(OnLevelFailed);
		}
		
		private void OnLevelFailed()
		{
			try
			{
				// Invoke finds the method by name when the delay ends, so this string must match
				// ShowGameOverLabel exactly or nothing is shown.
				Invoke("ShowGameOverLabel", m_FeedbackDelay);
			}
			catch(System.Exception e)
			{
                ExceptionHandler.HandleException(e);
			}
		}
		
		private void OnLevelCompleted()
		{
			try
			{
				Invoke("ShowVictoryLabel", m_FeedbackDelay);
			}
			catch(System.Exception e)
			{
                ExceptionHandler.HandleException(e);
			}
		}
		
		private void ShowGameOverLabel()
		{
			m_IsVictory = false;
			m_Animator.SetTrigger("MoveIn");
			m_GameOverLabel.gameObject.SetActive(true);
			AudioManager.PlaySound(SoundType.Game_LevelLost, false, 1f);
		}
		
		private void ShowVictoryLabel()
		{
			m_IsVictory = true;
			m_Animator.SetTrigger("MoveIn");
			m_VictoryLabel.gameObject.SetActive(true);
			AudioManager.PlaySound(SoundType.Game_LevelWon, false, 1f);
		}
		
		public void OnGameOverAnimationDone()
		{
			try
			{
				m_ReplayButton.gameObject.SetActive(true);
			}
			catch(System.Exception e)
			{
                ExceptionHandler.HandleException(e);
			}
		}
		
		public void OnReplayClicked()
		{
			try
			{
				// Replay sends the player back to the level selection menu instead of restarting
				// the current level.
				GameLoop.Instance().BackToMenu(MenuID.LevelSelection);
			}
			catch(System.Exception e)
			{
                ExceptionHandler.HandleException(e);
			}
		}
		
		public void OnContinueClicked()
		{
			try
			{			
			}
			catch(System.Exception e)
			{	
                ExceptionHandler.HandleException(e);
			}
		}
	}
}
