/*
 * Tower attack state: each frame it asks GetTarget for a candidate, keeps the current target for
 * up to m_TargetRetrievalInterval seconds unless it is lost or replaced, turns toward it and fires
 * once m_AttackTimer has run down and TurnToTarget reports an angle under 10. m_CurrentTarget,
 * m_AttackTimer, m_AIController and m_ContiniousShooting are shared with TowerBaseState. With no
 * target, and on exit, a continuously shooting tower's animation is stopped.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class DefenseTowerState : TowerBaseState
    {
        float m_TargetRetrievalTimer;
		/// <summary>
		/// Seconds between forced refreshes: with 2, the current target is replaced by the latest
		/// GetTarget result at least every two seconds.
		/// </summary>
		float m_TargetRetrievalInterval = 2;

		public DefenseTowerState()
			: base()
		{
		}

        public override void OnEnter()
        {
            base.OnEnter();
            // Restarting at zero makes the first interval count from entry into the state.
            m_TargetRetrievalTimer = 0.0f;
		}

        public override void OnUpdate()
        {
            base.OnUpdate();
            
            Unit target = GetTarget();

            // Refresh at once if there is no candidate (which clears the target), if nothing is
            // locked yet, or if a different candidate exists while the locked target has left
            // range.
            bool doRetrieveTarget = ((target == null) ||
                                     (m_CurrentTarget == null) ||
                                     ((target != null) && (m_CurrentTarget != null) && (target != m_CurrentTarget) &&
                                      (!m_AIController.unit.IsUnitInRange(m_CurrentTarget))));

            m_TargetRetrievalTimer += Time.deltaTime;
			if( (m_TargetRetrievalTimer >= m_TargetRetrievalInterval) || doRetrieveTarget )
			{
                m_CurrentTarget = target;
				m_TargetRetrievalTimer = 0.0f;
			}

			if( m_CurrentTarget != null)
			{
			    float angle = TurnToTarget(m_CurrentTarget);

			    if (m_AttackTimer <= 0.0f && angle < 10)
                {
                    FriendlyUnitData unitData = m_AIController.unitData as FriendlyUnitData;
					float fireRate = unitData.weaponData.levelProgression.fireRate.GetValueAtLevel(unitData.level, FriendlyUnitData.MAX_LEVEL, unitData.weaponData.fireRate);
					// Cooldown is the reciprocal of the level-scaled fire rate: 4 shots per second
					// gives 0.25 s. A rate of zero or less falls back to 1 s, which avoids a
					// division by zero.
					m_AttackTimer = (fireRate > 0) ? 1 / fireRate : 1;
					InitialiseAttack();
				}
			}
			else
			{
                if (m_ContiniousShooting)
                {
                    m_AIController.animator.SetTrigger("Stop");
                    // Clearing Shoot keeps a still-queued shot from playing after Stop.
                    m_AIController.animator.ResetTrigger("Shoot");
                }
            }
        }

		public override void OnExit()
		{
            // The animator is only touched when the controller exists and the animator is
            // initialised, since exit can happen while the object is being torn down.
            if ((m_ContiniousShooting) && (m_AIController != null) && (m_AIController.animator.isInitialized))
            {
                m_AIController.animator.SetTrigger("Stop");
                m_AIController.animator.ResetTrigger("Shoot");
            }
            base.OnExit();
		}
	}
}
