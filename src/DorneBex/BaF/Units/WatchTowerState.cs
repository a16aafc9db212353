/*
 * Drives a watch tower's turret: it tracks the best target in range, and with none it sweeps
 * toward random points around the tower. A new point is chosen only when the turret is within 5
 * degrees of the current one and the 5 to 9 second look timer has expired. Unlike the base, aiming
 * keeps height, so the turret also pitches, measured from one unit above the unit. A separate
 * animator receives "Play" on entry and "Stop" on exit.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;

namespace DorneBex.BaF.Units
{
	public class WatchTowerState : SupportTowerBaseState
	{
		[SerializeField]
		private Animator m_Animator;

		private Vector3 m_RandomizedTargetPosition;
		private float m_LookTimer;

		public WatchTowerState () : base () 
		{

		}

		public override void OnEnter ()
		{
			base.OnEnter ();

			m_Animator.ResetTrigger ("Stop");
			m_Animator.SetTrigger ("Play");

			// The int overload of Random.Range gives whole seconds from 5 to 9.
			m_LookTimer = Random.Range (5, 10);
			// The first look point lies just ahead of the turret on the level plane, so it starts
			// where it already faces.
			m_RandomizedTargetPosition = m_Turret.position + new Vector3 (m_Turret.forward.x, 0, m_Turret.forward.z);
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();

			// Target an enemy and shoot at him
			m_LookTimer -= Time.deltaTime;

			m_CurrentTarget = GetTarget ();
			if (m_CurrentTarget != null)
			{
				TurnToTarget (m_CurrentTarget);
			}
			else
			{
				// Wandering happens only when no target is in range.
				if (TurnToTarget (m_RandomizedTargetPosition) <= 5f && m_LookTimer < 0)
				{
					m_LookTimer = Random.Range (5, 10);
					FindRandomTarget ();
				}
			}
		}

		protected void FindRandomTarget ()
		{

			// x lies in 0.25 to 1, y in 0.2 to 0.8 and z in 0 to 1, so the point is always above
			// the tower.
			Vector3 randomDirection = new Vector3 (
									  Random.Range (0.25f, 1.0f), 
									  Random.Range (0.2f, 0.8f), 
									  Random.Range (0.0f, 1.0f));

			randomDirection.x *= Random.value >0.5f ? 1.0f : -1.0f;
			// x is negated half the time, z is negated 80% of the time; e.g. (0.5, 0.4, 0.6) with
			// x kept and z negated becomes an offset of (5, 4, -6) after scaling by 10.
			randomDirection.z *= Random.value >0.8f ? 1.0f : -1.0f;
			m_RandomizedTargetPosition = transform.position + randomDirection * 10;
		}

		/// <summary>
		/// Turns to target.
		/// </summary>
		/// <returns>The to target.</returns>
		/// <param name="in_Target">In target.</param>
		protected override float TurnToTarget (Unit in_Target)
		{
			return TurnToTarget (in_Target.transform.position);
		}

		/// <summary>
		/// Turns to target.
		/// </summary>
		/// <returns>The to target.</returns>
		/// <param name="in_Position">In position.</param>
		protected override float TurnToTarget (Vector3 in_Position)
		{
			Vector3 targetPosition = in_Position;
			// The aim origin is one unit above the unit's position.
			Vector3 ownPosition = m_AIController.unit.transform.position + Vector3.up;
			Vector3 diff = (targetPosition - ownPosition).normalized;
			Vector3 directionVector = (targetPosition - ownPosition).normalized;

			Quaternion targetRotation = Quaternion.LookRotation (directionVector, Vector3.up);

			if (m_Turret != null)
			{
				m_TurretRotation = Quaternion.Lerp (m_Turret.rotation, targetRotation, m_RotationSmoothing * Time.deltaTime);
			}

			return Quaternion.Angle (m_Turret.rotation, targetRotation);
		}

		public override void OnExit ()
		{
			// The animator is told to stop before the base state releases the support weapon.
			m_Animator.ResetTrigger ("Play");
			m_Animator.SetTrigger ("Stop");

			base.OnExit ();
		}
	}
}
