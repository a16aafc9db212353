/*
 * Arguments of one queued play; a zero position later means play at the camera.
 */
using UnityEngine;

namespace DorneBex.BaF.Audio
{
	public class SoundQueueEntry 
	{
		public AudioSourceController audioSourceController;
		public SoundData soundData;
		public bool loop;
		public Transform parent;
		public float pitch = 1.0f;
		public Vector3 position = Vector3.zero;
	}
}
