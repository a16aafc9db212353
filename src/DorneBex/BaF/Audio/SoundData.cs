/*
 * Inspector settings for one SoundType: clips picked at random, volume, pitch range and a
 * per-sound instance limit.
 */
using UnityEngine;

namespace DorneBex.BaF.Audio
{
	[System.Serializable]
	public class SoundData 
	{
		public SoundType type;
		public AudioClip[]	clips;
		[Range(0.0f, 1.0f)]
		public float		volume			= 1.0f;
		public float		minPitch		= 1.0f;
		public float		maxPitch		= 1.0f;
		/// <summary>
		/// 0 removes the limit.
		/// </summary>
		public int			maxConcurrentInstances	= 1;

		/// <summary>
		/// Set when AudioManager maps the sound.
		/// </summary>
		private SoundCategory.CategoryType m_CategoryType;
		
		#region Properties
		
		public SoundCategory.CategoryType categoryType{
			get{	return m_CategoryType;		}
			set{	m_CategoryType = value;		}
		}
		#endregion
	}
}
