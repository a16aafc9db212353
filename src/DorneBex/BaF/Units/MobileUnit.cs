/*
 * A unit that takes its movement controller from its children and joins the unit registry. It
 * registers with UnitManager when spawned and deregisters when despawned, and any exception raised
 * in these steps goes to ExceptionHandler.
 */
namespace DorneBex.BaF.Units
{
	using System;
	using UnityEngine;
	using Utils;

	public class MobileUnit : Unit 
	{
		protected IUnitMovementController m_MovementController = null;

		#region proeprties
		public IUnitMovementController movementController
		{
			get{return this.m_MovementController;}
		}
		#endregion


		protected override void OnAwake()
		{
			base.OnAwake ();

			// The controller is stored through the interface; SlowDown relies on this lookup
			// having found one.
			this.m_MovementController = base.GetComponentInChildren<UnitMovementController> ();
		}

		protected override void OnEnabled()
		{
			base.OnEnabled ();
		}

		protected override void OnDisabled()
		{
			base.OnDisabled ();
		}

		#region events
		private void OnInfectedStateChanged(bool in_NewState) 
		{
			try
			{
			}
			catch(Exception exception) 
			{
				ExceptionHandler.HandleException(exception);
			}
		}

		#endregion

		/// <summary>
		/// Slows the unit down.
		/// </summary>
		public void SlowDown(float in_Value)
		{
			this.m_MovementController.SlowDown (in_Value);
		}

		protected override void OnSpawned()
		{
			try
			{
				base.OnSpawned ();

				// A unit spawned into a level that is already infected is given the infected state
				// at once.
				if(Game.Level.Instance().IsInfected())
				{
					this.OnInfectedStateChanged(true);
				}

				UnitManager.Instance().RegisterUnit(this);                
			}
			catch(Exception exception) 
			{
				ExceptionHandler.HandleException(exception);
			}
		}
        
		protected override void OnDespawned()
		{
			try
			{          
                if(Game.Level.Instance() != null)
                {
					UnitManager.Instance().DeregisterUnit(this);
                }
			}
			catch(Exception exception) 
			{
				ExceptionHandler.HandleException(exception);
			}

			// This call sits outside the try, so base cleanup runs even if deregistration throws.
			base.OnDespawned();
		}

	}
}
