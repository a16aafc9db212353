/*
 * Fast-forwards the game while its button is held. Button-down turns fast forward on through the
 * GameLoop singleton and button-up turns it off, each only when the game is not paused.
 */
using UnityEngine;
using DorneBex.BaF.Game;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// Controls the changing of game speed.
	/// </summary>
	public class GameSpeedButtonController : MonoBehaviour 
	{		
		#region Instance data
		
		private bool			m_GamePaused;
		
		#endregion
		#region Instance functions
		
		void Start () 
		{

		}
		
		void OnDestroy ()
		{

		}	
		
		public void OnButtonDown()
		{
			if (!GameLoop.Instance().IsPaused())
			{
				GameLoop.Instance().EnableFastForward();
			}
		}
		
		public void OnButtonUp()
		{
			if (!GameLoop.Instance().IsPaused())
			{
				GameLoop.Instance().DisableFastForward();
			}
		}
		
		#endregion
	}
}
