/*
 * Any WorkerBee entering this trigger, except one tagged Rambee, is despawned to the object pool
 * and then reported through the static OnBeeRescued event.
 */
using DorneBex.BaF.Units;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Game
{
	public class BeeRescueController : MonoBehaviour
	{
		public delegate void DelegateOnBeeRescued(WorkerBee in_WorkerBee);
		public static event DelegateOnBeeRescued OnBeeRescued;

		void OnTriggerEnter(Collider in_Other)
		{
			WorkerBee other = in_Other.GetComponent<WorkerBee> ();

			if (other == null || other.gameObject.tag == "Rambee")
			{
				return;
			}
			ObjectPool.Despawn (other.gameObject);

			// Subscribers receive the bee after it has already been despawned.
			if (OnBeeRescued != null)
			{
				OnBeeRescued (other);
			}
		}
	}
}
