/*
 * Steering behaviour whose velocity points from the unit to a target, taken from a target
 * transform if set, else the movement controller's shared target, else a local position; inside
 * m_TargetRadius it adds nothing.
 */
using UnityEngine;
using DorneBex.Utils.PathFinding;
using DorneBex.Utils;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Units.Steering
{
    public class Arrive : SteeringBehavior
    {
        #region Protected Members
        
			// Setting
            [SerializeField]
            protected float m_TargetRadius = 0.2f;
            [SerializeField]
            protected float m_TimeToTarget = 0.1f;
            protected Vector3 m_TargetPosition = Vector3.zero;
            protected bool m_UseGlobalTarget = true;
            protected bool m_UseRotation = true;

			// Refs
            protected Transform m_TargetTransform;
            protected Quaternion m_TargetRotation;
        #endregion Protected Members

        #region Public Methods
        public override void GetSteering(ref SteeringOutput in_SteeringOutput)
        {
            // Check if the target has already been achieved

            Vector3 positionToTarget = Vector3.zero;
            if(m_TargetTransform != null)
            {
                positionToTarget = m_TargetTransform.position - m_Transform.position;

            }
            else if(m_UseGlobalTarget)
            {
                // The shared target's height is replaced by the unit's own, so only horizontal
                // distance counts.
                positionToTarget = new Vector3(m_UnitMovementController.targetPosition.x,m_Transform.position.y, m_UnitMovementController.targetPosition.z) - m_Transform.position;
            }
            else
            {
                positionToTarget = m_TargetPosition - m_Transform.position;
            }

            float distanceToTarget = positionToTarget.magnitude;
            if (distanceToTarget < m_TargetRadius)
            {
                // Returns without touching the output, so whatever velocity it already held is
                // kept.
                return;
            }
            

            // Calculate velocity sum
            in_SteeringOutput.velocity = positionToTarget;
        }
        #endregion Public Methods
    }
}
