/*
 * Holds a unit's kinematic state and advances it from a SteeringOutput each step. Update rescales
 * the steering velocity to the speed cap and integrates it into position. It also accumulates the
 * rotation angle and turns the orientation to face the horizontal direction of motion.
 */
using System;
using UnityEngine;

namespace DorneBex.BaF.Units.Steering
{
	[Serializable]
	public class Kinematic
	{
		public float rotationAngle;
		public Vector3 position = Vector3.zero;
		public Vector3 lastPosition = Vector3.zero;
		public Vector3 predictedPosition = Vector3.zero;
		public Quaternion orientation = Quaternion.identity;
		public Quaternion predictedOrientation = Quaternion.identity;
		public Quaternion angularVelocity = Quaternion.identity;
		public Vector3 rotationAxis = Vector3.up;
		
		public Vector3 velocity = Vector3.zero;
		public float linearDrag = 0.95f;
		
		public Kinematic()
		{
		}
		
		public Kinematic(Vector3 in_Position)
		{
			position = in_Position;
		}
		
		
		public void Update(SteeringOutput in_Steering, float in_MaxLinearSpeed, float in_DeltaTime)
		{
			//apply steering velocity
			in_Steering.velocity = in_Steering.velocity.normalized * in_MaxLinearSpeed;
			// The normalize-then-scale step means any nonzero steering moves at exactly
			// in_MaxLinearSpeed. A zero vector stays zero, so position is unchanged. The rescaled
			// value is also written back into in_Steering.velocity.
			velocity = in_Steering.velocity;
			position = position + (velocity * in_DeltaTime);
			
			rotationAngle += in_Steering.rotationAngle * in_DeltaTime;
			
			if (velocity != Vector3.zero)
			{
				//create facing direction quaternion
				var orientationTarget = Vector3.ProjectOnPlane(velocity.normalized, Vector3.up);
				
				// Purely vertical velocity projects to zero on the ground plane, so the previous
				// orientation is kept instead of calling LookRotation with a zero vector.
				if (orientationTarget != Vector3.zero)
					orientation = Quaternion.LookRotation(orientationTarget);
			}
		}
		
		public override string ToString ()
		{
			return "Position: " + position + "; Linear velocity: " + velocity + "; Angular velocity: " + angularVelocity;
		}
		
	}
}
