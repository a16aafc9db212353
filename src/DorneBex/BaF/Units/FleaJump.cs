/*
 * Bobs a transform up and down. Every frame it adds the jump curve, evaluated at the accumulated
 * time, to the starting local y. Setting the curve's post-wrap to PingPong makes it play back and
 * forth after its last key instead of holding the final value.
 */
namespace DorneBex.BaF.Units
{
	using UnityEngine;
	using ScriptSequence;

	public class FleaJump : MonoBehaviour
	{
		[SerializeField]
		private Transform
			m_Transform;

		[SerializeField]
		private AnimationCurve
			m_JumpCurve;

		float
			m_StartY;

		float
			m_Time;

		void Start ()
		{
			m_StartY = m_Transform.localPosition.y;
			m_JumpCurve.postWrapMode = WrapMode.PingPong;
		}
		
		void Update ()
		{
			m_Time += Time.deltaTime;
			Vector3 newPosition = m_Transform.localPosition;
			// For example, a start y of 1 and a curve value of 0.3 give y = 1.3. The x and z
			// positions are left unchanged.
			newPosition.y = m_StartY + m_JumpCurve.Evaluate (m_Time);
			m_Transform.localPosition = newPosition;
		}
	}
}
