using UnityEngine;

namespace DorneBex.BaF.Units.Steering
{
	public class MaintainAltitude : Arrive
	{
		// Data
		[SerializeField]
		private float m_TargetAltitude = 0.25f; //world space

		// Methods
		public MaintainAltitude ()
		{
		}
		public override void OnStart()
		{
			base.OnStart();
			m_UseRotation = false;
			m_UseGlobalTarget = false;
		}

		public override void GetSteering(ref SteeringOutput in_SteeringOutput)
		{
			//assemble target position
			m_TargetPosition = transform.position;
			m_TargetPosition.y = m_TargetAltitude;
			
			//call superclass to calculate steering to desired altitude
			base.GetSteering(ref in_SteeringOutput);
			
			//then zero out horizontal movement for the sole purpose of adjusting altitude
			in_SteeringOutput.velocity.x = 0f;
			in_SteeringOutput.velocity.z = 0f;
		}

		//-------public properties-------//
		public float targetAltitude
		{
			get { return m_TargetAltitude; }
			set { m_TargetAltitude = value; }
		}

	}

}
