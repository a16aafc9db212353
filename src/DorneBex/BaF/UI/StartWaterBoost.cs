/*
 * Shows a boost button once the level reports its boost level, unless a boost is already running.
 * Clicking the button hides it and starts the boost on the level. On each enable the button is
 * synced to the level's current boost-level flag, and the listener is re-registered.
 */
using System;
using UnityEngine;
using DorneBex.BaF.Game;
using DorneBex.BaF.Audio;
using UnityEngine.EventSystems;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	public class StartWaterBoost : MonoBehaviour 
	{	
		#region Members
		
		[SerializeField]
		private GameObject m_BoostButtonGO;

		private bool m_BoostButtonActive;
		
		#endregion

		#region Unity

		private void OnEnable()
		{
			// Syncs with a boost level reached while this object was disabled, which the event
			// alone would miss.
			m_BoostButtonGO.SetActive(Level.Instance().boostLevelReached);
			
			Level.OnBoostLevelReached -= OnBoostLevelReached;
			Level.OnBoostLevelReached += OnBoostLevelReached;
		}
		
		private void OnDisable()
		{
			Level.OnBoostLevelReached -= OnBoostLevelReached;
		}

		#endregion

		#region Buttons

		public void StartBoost()
		{
			m_BoostButtonGO.SetActive(false);		
			
			Level.Instance().StartBoost();	
			m_BoostButtonActive = false;
		}

		#endregion
		
		#region Callbacks
		
		private void OnBoostLevelReached()
		{
			try
			{
				// Skips showing the button if a boost is already active.
				if(!Level.Instance().IsBoosted())
				{
					m_BoostButtonActive = true;
					m_BoostButtonGO.SetActive(true);
				}
			}
			catch(Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}
		
		#endregion
	}	
}
