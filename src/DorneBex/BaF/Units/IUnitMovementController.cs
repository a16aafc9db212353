/*
 * Contract for moving a unit: a settable target position, minimum and maximum speeds, current
 * speed and velocity, start and stop, a slow-down factor, and steering behaviours looked up by
 * type. A tile path can be set, and OnArrivedAtTarget subscribers are notified on arrival;
 * ClearEventSubscriptions removes them.
 */
using UnityEngine;
using System.Collections.Generic; 

using DorneBex.BaF.Units.Steering;
using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;
using DorneBex.Utils.PathFinding;

namespace DorneBex.BaF.Units{
	public delegate void DelegateArrivedAtTarget();

	/// <summary>
	/// Interface that defines a unit movement executer.
	/// </summary>
	public interface IUnitMovementController{
		Vector3 targetPosition { get; set; }
		float speed { get; }
		float maxSpeed { get; set; }
		float minSpeed { get; set; }
		Vector3 velocity{ get; }
		event DelegateArrivedAtTarget OnArrivedAtTarget;
		
		void ClearEventSubscriptions();
		void StopMovement();
		void StartMovement();
		
		void SlowDown(float in_Value);
		T GetBehavior<T>() where T : SteeringBehavior;
		
		void SetPath(List<Tile> in_Path); //target tile must be inclusive
	}
}
