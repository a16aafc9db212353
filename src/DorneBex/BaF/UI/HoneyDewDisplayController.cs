/*
 * Pops up a panel showing honey dew earned in the level, the saved total from PersistenceManager
 * and the current multiplier. A level honey dew event stores a target, and after m_FeedbackDelay
 * Show slides the panel in and hands that target to the base class half a second later. Update
 * advances the label each frame, and once the shown value reaches the target it schedules Hide
 * after m_HideDelay. A multiplier change runs a coroutine that holds the panel open while the new
 * value is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{	
	public class HoneyDewDisplayController : ResourceDisplayController
	{				
		#region Instance data
		
		[SerializeField]
		private Text 			m_AvailableHoneyDewLabel;
		[SerializeField]
		private Text			m_HoneyDewMultiplierLabel;
		[SerializeField]
		private float 			m_HideDelay = 4.0f;
		
		private bool			m_Visible;
		private float			m_TargetAmount;
		private Animator 		m_Animator;
		public bool				triggerTest;
		private bool			m_UpdateHoneyDewMultiplier;
		
		#endregion
		#region Instance functions
		
		/// <summary>
		/// The earned counter starts at zero and its label is written at once, with the plus prefix
		/// from the override below, instead of waiting for the first Update.
		/// </summary>
		void Start ()
		{		
			m_Animator = GetComponent<Animator>();
			Initialise(0, 0);
			UpdateAvailableHoneyDew();
			UpdateLabelText(m_ResourceAnimationData.label, 0);
			UpdateHoneyDewMultiplier(0);
		}
		
		void OnEnable()
		{
			// Each handler is removed before being added so a repeated OnEnable never leaves it
			// registered twice.
			Level.OnHoneyDewAdded			-= new Level.DelegateHoneyDewAdded(OnResourcesUpdated);
			Level.OnHoneyDewAdded			+= new Level.DelegateHoneyDewAdded(OnResourcesUpdated);
			
			Level.OnHoneyDewMultiplierChanged	-= new Level.DelegateHoneyDewMultiplierChanged(OnHoneyDewMultiplierChanged);
			Level.OnHoneyDewMultiplierChanged	+= new Level.DelegateHoneyDewMultiplierChanged(OnHoneyDewMultiplierChanged);
			
			PersistenceManager.OnHoneyDewAmountChanged -= new PersistenceManager.DelegateHoneyDewAmountChanged(OnHoneyDewAmountChanged);
			PersistenceManager.OnHoneyDewAmountChanged 	+= new PersistenceManager.DelegateHoneyDewAmountChanged(OnHoneyDewAmountChanged);
		}
	
		void OnDisable()
		{
			Level.OnHoneyDewAdded 				-= new Level.DelegateHoneyDewAdded(OnResourcesUpdated);
			Level.OnHoneyDewMultiplierChanged 	-= new Level.DelegateHoneyDewMultiplierChanged(OnHoneyDewMultiplierChanged);
			
			PersistenceManager.OnHoneyDewAmountChanged -= new PersistenceManager.DelegateHoneyDewAmountChanged(OnHoneyDewAmountChanged);
		}
		
		void Update()
		{
			// Setting triggerTest adds 10 to the target and runs the same path as a level event;
			// for example, a target of 30 becomes 40.
			if (triggerTest)
			{
				triggerTest = false;
				m_TargetAmount += 10f;
				OnResourcesUpdated(m_TargetAmount);
			}
			
			if (m_Initialised)
			{
				UpdateResourceLabel();
				
				// Clearing m_Visible means Hide is scheduled once per Show rather than every
				// frame. While the multiplier coroutine runs, this auto-hide is held back because
				// the coroutine hides the panel itself.
				if (m_Visible 
						&& m_ResourceAnimationData.displayedValue == m_TargetAmount 
						&& !m_UpdateHoneyDewMultiplier)
				{
					m_Visible = false;
					Invoke("Hide", m_HideDelay);
				}	
			}
		}
		
		private void Show()
		{
			m_Animator.ResetTrigger("Hide");
			m_Animator.SetTrigger("Show");
			
			m_Visible = true;
			
			// The half-second wait means the count starts only after the show animation has begun.
			Invoke("ApplyTargetValue", 0.5f);
		}
			
		private void Hide()
		{
			m_Animator.ResetTrigger("Show");
			m_Animator.SetTrigger("Hide");
		}
		
		private void UpdateAvailableHoneyDew()
		{
			int honeyDew		= PersistenceManager.GetHoneyDewAmount();
			m_AvailableHoneyDewLabel.text = MathUtils.GetNumberStringWithSeparators(honeyDew);
		}
		
		/// <summary>
		/// Adds a plus sign to whatever the base writes, so an amount the base formats as 1,250
		/// shows as +1,250.
		/// </summary>
		protected override void UpdateLabelText(Text in_Label, int in_Amount)
		{
			base.UpdateLabelText(in_Label, in_Amount);
			in_Label.text = "+" + in_Label.text;
		}
		
		private void ApplyTargetValue()
		{
			// The float target is truncated to int, so 12.9 is applied as 12.
			SetTargetValue((int)m_TargetAmount);
		}
		
		private void UpdateHoneyDewMultiplier(int in_Value)
		{
			m_HoneyDewMultiplierLabel.text = "x" + in_Value;
			m_HoneyDewMultiplierLabel.GetComponent<Animator>().SetTrigger("Change");
		}
		
		/// <summary>
		/// Timeline: Show runs at 0 s (and schedules ApplyTargetValue for 0.5 s), the new
		/// multiplier appears at 1 s, and Hide runs at 2.5 s. The flag blocks Update's own hide for
		/// that span.
		/// </summary>
		private IEnumerator AnimateHoneyDewMultiplier(int in_Value)
		{
			m_UpdateHoneyDewMultiplier = true;
			Show();
			
			yield return new WaitForSeconds(1.0f);
			
			UpdateHoneyDewMultiplier(in_Value);
			
			yield return new WaitForSeconds(1.5f);
			
			Hide();
			m_UpdateHoneyDewMultiplier = false;
		}
		
		#endregion
		#region Event handlers
		
		/// <summary>
		/// Several events within the delay each schedule a Show, but ApplyTargetValue reads
		/// m_TargetAmount when it runs, so all of them apply the latest amount.
		/// </summary>
		private void OnResourcesUpdated(float in_NewAmount)
		{
			try
			{
				m_TargetAmount = in_NewAmount;
				Invoke("Show", m_FeedbackDelay);
			}
			catch(System.Exception e)
			{
                Utils.ExceptionHandler.HandleException(e);
			}
		}
		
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
		
		private void OnHoneyDewAmountChanged(int in_NewAmount, int in_Delta)
		{
			try
			{
				// The saved total is refreshed only while the level is running; changes outside a
				// running level leave the label untouched.
				if (Level.Instance().running)
				{
					UpdateAvailableHoneyDew();
				}
			}
			catch(System.Exception e)
			{
                Utils.ExceptionHandler.HandleException(e);
			}
		}
		
		private void OnHoneyDewMultiplierChanged(int in_NewValue)
		{
			try
			{
				// Until the HoneyDew feature is unlocked, the multiplier label changes without
				// opening the panel.
				if (PersistenceManager.IsFeatureUnlocked(FeatureType.HoneyDew))
				{
					StartCoroutine(AnimateHoneyDewMultiplier(in_NewValue));
				}
				else
				{
					UpdateHoneyDewMultiplier(in_NewValue);
				}
			}
			catch(System.Exception e)
			{
                Utils.ExceptionHandler.HandleException(e);
			}
		}
		
		#endregion
	}
}
