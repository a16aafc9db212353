using UnityEngine;

namespace DorneBex.BaF.Units.Steering
{
	//used for returning values, that when added to an existing value, provide an influenced value by this behaviour
	public class SteeringOutput
	{
		
		/*the magnitude and axis of rotation */
		public float rotationAngle;
		public Vector3 velocity = Vector3.zero;
		public Quaternion angular = Quaternion.identity;
		
		public SteeringOutput()
		{
		}
		
		public SteeringOutput(Vector3 in_Linear, Quaternion in_Angular, float in_RotationAngle)
		{
			velocity = in_Linear;
			angular = in_Angular;
			rotationAngle = in_RotationAngle;
		}
		
		public void Reset()
		{
			velocity.Set(0f,0f,0f);
			angular.Set(0f,0f,0f,1f);
			rotationAngle = 0f;
		}
	}
}
