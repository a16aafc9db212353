using UnityEngine;
using DorneBex.Utils;

namespace DorneBex.BaF.Units.Steering 
{
	public class RotateToTarget : SteeringBehavior
	{
		//-------------- Data ------------//
		//-------the goal----------//
		protected Transform m_TargetTransform;
		protected Quaternion m_TargetRotation;
		
		
		//-------the steering parameters-------//
		[SerializeField]
		protected float m_TimeToTarget = 0.1f;
		
		[SerializeField]
		protected float m_TargetDelta = 2f; /// < rotation angle in which object considers itself to be aligned
		
		[SerializeField]
		protected float m_SlowDownDelta = 15f; /// < rotation angle in which object should slow down
		
		//-------- Methods -----------//
		
		public RotateToTarget() { }
		
		public override void GetSteering (ref SteeringOutput in_SteeringOutput)
		{
			Vector3 targetDirection = Vector3.zero;
			//-------- Step 1: calculate from current rotation to target rotation ---------------//
			// convert target direction to rotation
			
			if (m_TargetTransform != null)
			{
				targetDirection = m_TargetTransform.position - m_Transform.position;
			}
			else
			{
				targetDirection = new Vector3(m_UnitMovementController.targetPosition.x, m_Transform.position.y, m_UnitMovementController.targetPosition.z) - m_Transform.position;
			}
			
			var distance = targetDirection.magnitude;
			
			if (targetDirection.magnitude > 0f)
				m_TargetRotation = Quaternion.LookRotation(targetDirection.normalized);
			else
				return;
			
			//calculate the absolute rotation
			in_SteeringOutput.angular = MathUtils.FromToRotation(m_Transform.rotation, m_TargetRotation);
			
			//-------- Step 2: apply further steering according to rotation delta ------------//
			if (in_SteeringOutput.angular != Quaternion.identity)
			{
				//if we are within the target, return to not apply further steering
				var angle = 0f;
				Vector3 axis;
				in_SteeringOutput.angular.ToAngleAxis(out angle, out axis);
				float absAngle = Mathf.Abs(angle > 180f ? angle - 360f : angle);
				
				if (absAngle < m_TargetDelta)
					return;
				
				float rotationFactor; // scale factor for targeted rotation
				
				//if the object is outside of bounds of the slowdown space, don't apply any changes
				if (absAngle > m_SlowDownDelta)
					rotationFactor = 1f;
				else
					rotationFactor = absAngle / m_SlowDownDelta;
				
				//recreate target from absolute rotation
				in_SteeringOutput.angular.ToAngleAxis(out angle, out axis);
				if (angle > 180f)
					angle -= 360f;
				
				in_SteeringOutput.angular = Quaternion.AngleAxis(angle * rotationFactor, axis);
			}
		}	 
		
		
		
	}
}
