/*
 * Shows the level's health points as an animated resource display. Start seeds it with the level's
 * current and maximum values. While enabled, it forwards each health change to the base class's
 * SetTargetValue.
 */
using UnityEngine;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controls the appearance of the health points display.
	/// </summary>
	public class HealthPointsDisplayController : ResourceDisplayController 
	{		
		#region Instance functions
	
		void Start () 
		{
			Initialise(Level.Instance().currentHealthPoints, Level.Instance().maxHealthPoints);
		}
	
		void OnEnable()
		{
			Level.OnHealthPointsChanged += new Level.DelegateHealthPointsChanged(OnHealthPointsChanged);
		}
	
		void OnDisable()
		{
			Level.OnHealthPointsChanged -= new Level.DelegateHealthPointsChanged(OnHealthPointsChanged);
		}
			
		/// <summary>
		/// Only the new value is forwarded; the maximum passed with the event is not used here.
		/// </summary>
		private void OnHealthPointsChanged(int in_NewHealthPoints, int in_MaxHealthPoints)
		{
			try
			{
				SetTargetValue(in_NewHealthPoints);
			}
			catch(System.Exception e)
			{
                Utils.ExceptionHandler.HandleException(e);
			}
		}
			
		#endregion
	}
}
