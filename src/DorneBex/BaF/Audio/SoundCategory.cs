/*
 * Inspector settings for one sound group: its sounds, the prefab for its pooled sources and its
 * source cap.
 */
using UnityEngine;

namespace DorneBex.BaF.Audio
{
	[System.Serializable]
	public class SoundCategory 
	{
		#region Members
		public enum CategoryType {
			None = 0,
			Music,
			UI,
			Game,
			Enemy,
			Weapon,
			Tower,
			PauseMusic,
		}

		/// <summary>
		/// 0 means the pool grows on demand.
		/// </summary>
		public int maxConcurrentSounds;
		public AudioSourceController audioSourceController;
		public SoundData[] sounds;

		/// <summary>
		/// Not serialized; AudioManager assigns it at start.
		/// </summary>
		private CategoryType m_Type;

		#endregion

		#region Properties
		
		public CategoryType type{
			get{	return m_Type;		}
			set{	m_Type = value;		}
		}

		#endregion

	}
}
