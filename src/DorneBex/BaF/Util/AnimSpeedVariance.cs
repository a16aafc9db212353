/*
 * Randomly shifts Animator speed once at start within plus or minus m_Variance; speed 1 with
 * variance 0.2 ends between 0.8 and 1.2.
 */
using UnityEngine;

namespace DorneBex.BaF.Util
{
	[RequireComponent(typeof(Animator))]

	public class AnimSpeedVariance : MonoBehaviour {

		[SerializeField]
		private float m_Variance;

		// Use this for initialization
		void Start () {
			float speed = GetComponent<Animator>().speed;
			speed += Random.Range(-m_Variance, m_Variance);
			GetComponent<Animator>().speed = speed;
		}
	}
}
