/*
 * Pops up a honey pot panel that tracks the level's health points. Each health change records a
 * target, and after m_FeedbackDelay Show slides the panel in, then half a second later sets the
 * target and shakes the icon. Update advances the label each frame. When the shown value reaches
 * the target, it fires the label's Notify trigger and schedules Hide after m_HideDelay.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{	
	public class HoneyPotDisplayController : ResourceDisplayController
	{				
		#region Instance data
		
		[SerializeField]
		private Animator 		m_LabelAnimator;
		[SerializeField]
		private Animator		m_IconAnimator;
		[SerializeField]
		private float 			m_HideDelay = 4.0f;
		
		private bool			m_Visible;
		private int				m_TargetAmount;
		private Animator 		m_Animator;
		public bool				triggerTest;
		
		#endregion
		#region Instance functions
		
		void Start ()
		{		
			m_Animator = GetComponent<Animator>();
			// Both arguments are the current health points, whereas HealthPointsDisplayController
			// passes the maximum as the second.
			Initialise(Level.Instance().currentHealthPoints, Level.Instance().currentHealthPoints);
		}
		
		void OnEnable()
		{
			// Removing first keeps a repeated OnEnable from subscribing the handler twice.
			Level.OnHealthPointsChanged		-= new Level.DelegateHealthPointsChanged(HandleHealthPointsChanged);
			Level.OnHealthPointsChanged 	+= new Level.DelegateHealthPointsChanged(HandleHealthPointsChanged);
		}
	
		void OnDisable()
		{
			Level.OnHealthPointsChanged -= new Level.DelegateHealthPointsChanged(HandleHealthPointsChanged);
		}
		
		void Update()
		{
			if (triggerTest)
			{
				triggerTest = false;
				m_TargetAmount += 10;
				HandleHealthPointsChanged(m_TargetAmount, 0);
			}
			
			if (m_Initialised)
			{
				UpdateResourceLabel();
				
				// Clearing m_Visible makes Notify and the Hide scheduling happen once per Show,
				// not on every frame after the target is reached.
				if (m_Visible && m_ResourceAnimationData.displayedValue == m_TargetAmount)
				{
					m_Visible = false;
					m_LabelAnimator.SetTrigger("Notify");
					Invoke("Hide", m_HideDelay);
				}	
			}
		}
		
		private void Show()
		{
			m_Animator.ResetTrigger("Hide");
			m_Animator.SetTrigger("Show");
			
			m_Visible = true;
			
			Invoke("ApplyTargetValue", 0.5f);
		}
			
		private void Hide()
		{
			m_Animator.ResetTrigger("Show");
			m_Animator.SetTrigger("Hide");
		}

		protected override void UpdateLabelText(Text in_Label, int in_Amount)
		{
			base.UpdateLabelText(in_Label, in_Amount);
			in_Label.text = in_Label.text;
		}
		
		private void ApplyTargetValue()
		{
			SetTargetValue(m_TargetAmount);
			m_IconAnimator.SetTrigger("Shake");
		}
		
		#endregion
		#region Event handlers
		
		public void OnShowAnimationEnded()
		{
			try
			{
			}
			catch(System.Exception e)
			{
                ExceptionHandler.HandleException(e);
			}
		}
		
		/// <summary>
		/// Changes arriving within the delay each schedule their own Show, but ApplyTargetValue
		/// reads m_TargetAmount when it runs, so every one applies the latest value.
		/// </summary>
		private void HandleHealthPointsChanged (int in_NewHealthPoints, int in_MaxHealthPoints)
		{
			try
			{
				m_TargetAmount = in_NewHealthPoints;
				Invoke("Show", m_FeedbackDelay);
			}
			catch(System.Exception e)
			{
                ExceptionHandler.HandleException(e);
			}
		}
		
		#endregion
	}
}
