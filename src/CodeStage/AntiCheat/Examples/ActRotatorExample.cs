/*
 * Spins its object about the local Y axis at speed degrees per second, whatever the frame rate.
 */
using UnityEngine;

namespace CodeStage.AntiCheat.Examples
{
	[AddComponentMenu("")] // hiding that component from Add Components menu because it's a part of examples
	public class ActRotatorExample : MonoBehaviour
	{
		[Range(1, 100)]
		public float speed = 5f;

		void Update()
		{
			transform.Rotate(0, speed * Time.deltaTime, 0);
		}
	}
}
