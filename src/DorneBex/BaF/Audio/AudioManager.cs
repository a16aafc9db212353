/*
 * Routes every sound request through one persistent instance that maps each SoundType to its
 * SoundData and keeps a pool of AudioSourceController objects per category. Start calls
 * Initialise, which tags the categories, fills both maps, subscribes to the saved-settings events
 * and applies the mute states, so static calls made before then find no data and return -1 or
 * false. A play request looks up the SoundData, takes a free pooled source from that sound's
 * category, positions it and starts it, then returns the source id for later stop or queue calls.
 * Queued sounds wait until the named source reports its clip ended.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using DorneBex.Utils;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.Audio
{
	public class AudioManager : MonoBehaviour
	{
		// Worlds soundcategories
		[SerializeField]
		private SoundCategory	m_Music;
		[SerializeField]
		private SoundCategory	m_PauseMusic;
		[SerializeField]
		private SoundCategory	m_UISounds;
		[SerializeField]
		private SoundCategory	m_GameSounds;
		[SerializeField]
		private SoundCategory	m_EnemySounds;
		[SerializeField]
		private SoundCategory	m_WeaponSounds;
		[SerializeField]
		private SoundCategory	m_TowerSounds;

		/// <summary>
		/// Holds the exposed volume parameters that SetAudioMixerGroupsEnabled writes; the two
		/// arrays below decide which groups follow the sound setting and which follow the music
		/// setting.
		/// </summary>
		[SerializeField]
		private AudioMixer			m_MainAudioMixer;
		[SerializeField]
		private AudioMixerGroup[]	m_SoundGroups;
		[SerializeField]
		private AudioMixerGroup[]	m_MusicGroups;

		/// <summary>
		/// Each group's volume as read from the mixer at start, used as the value to restore when a
		/// muted group is enabled again; filled once per group.
		/// </summary>
		private Dictionary<AudioMixerGroup, float> m_AudioMixerGroupVolumes = new Dictionary<AudioMixerGroup, float> ();

		// Data structures for the maintenance of sounds
		private Dictionary<SoundType, SoundData>    m_Sounds = new Dictionary<SoundType, SoundData>();
		/// <summary>
		/// One pool of sources per category; a SoundData's categoryType picks the pool, while
		/// lookups by id search through all pools.
		/// </summary>
		private Dictionary<SoundCategory.CategoryType, List<AudioSourceController>> m_AudioSources 
			= new Dictionary<SoundCategory.CategoryType, List<AudioSourceController>>();

		/// <summary>
		/// Pending sounds, each waiting for its own source to end; the queue is shared by all
		/// sources, so the first entry for the ending source is the one considered.
		/// </summary>
		private Queue<SoundQueueEntry> m_SoundQueue	= new Queue<SoundQueueEntry>();


		/// <summary>
		/// Set by the first Awake; while it is null the static play, stop and lookup methods do
		/// nothing and return -1, false, null or an empty list.
		/// </summary>
		private static AudioManager g_Instance = null;
		
		private void Awake(){
			// Any later manager destroys its own object, so the first one stays the single
			// instance across scene loads.
			if (g_Instance == null || g_Instance == this) {
				g_Instance = this;
				DontDestroyOnLoad(gameObject);
			} else {
				Destroy(gameObject);
			}
		}
		
		private void OnDestroy()
		{
			if(g_Instance == this)
				g_Instance = null;

			// The settings events are reached through the type, so they are static and would keep
			// calling a destroyed manager unless removed here.
			PersistenceManager.OnSoundSettingChanged -= HandleOnSoundSettingChanged;
			PersistenceManager.OnMusicSettingChanged -= HandleOnMusicSettingChanged;
		}
		
		private void Start()
		{
			Initialise();
		}
		
		private void Update()
		{
		}

		/// <summary>
		/// Drops every pending entry; sources that are already playing keep playing.
		/// </summary>
		public static void ClearSoundQueue ()
		{
			if (g_Instance != null) {
				g_Instance.m_SoundQueue.Clear();
			}
		}


		public static bool PlaySoundQueued(int in_AudioSourceID, SoundType in_SoundType, Transform in_Parent = null, Vector3 in_Position = default(Vector3), 
		                                   bool in_Looped = false, float in_Pitch = 1.0f)
		{
			if (g_Instance != null && in_SoundType != SoundType.None) {
				// Retrieve corresponding SoundData
				SoundData data = g_Instance.GetSoundData(in_SoundType);
				if (data != null) {
					AudioSourceController audioSourceController = AudioManager.GetAudioSourceController(in_AudioSourceID);
					if (audioSourceController != null) {
						// Removing before adding keeps the handler attached once even when several
						// entries target the same source; HandleAudioClipEnded removes it again
						// after one end.
						audioSourceController.OnAudioClipEnded -= g_Instance.HandleAudioClipEnded;
						audioSourceController.OnAudioClipEnded += g_Instance.HandleAudioClipEnded;
						SoundQueueEntry soundQueueEntry = new SoundQueueEntry();
						soundQueueEntry.audioSourceController	= audioSourceController;
						soundQueueEntry.soundData				= data;
						soundQueueEntry.loop					= in_Looped;
						soundQueueEntry.position				= in_Position;
						soundQueueEntry.parent					= in_Parent;
						soundQueueEntry.pitch					= in_Pitch;
						// Nothing plays now; the entry waits until this source raises
						// OnAudioClipEnded.
						g_Instance.m_SoundQueue.Enqueue(soundQueueEntry);
						return true;
					}
				}
			}
			
			// Reached for a missing manager, SoundType.None, an unmapped type or an unknown source
			// id.
			return false;
		}

		public static int PlaySound(SoundType in_SoundType, bool in_Looped = false, float in_Pitch = 1.0f)
		{
			// Plays at the main camera's position, so a camera tagged MainCamera must exist.
			return PlaySound(in_SoundType, Camera.main.transform.position, in_Looped, in_Pitch);
		}
		
		public static int PlaySound(SoundType in_SoundType, Vector3 in_Position, bool in_Looped = false, float in_Pitch = 1.0f)
		{
			if (g_Instance != null && in_SoundType != SoundType.None) {
				// Retrieve corresponding SoundData
				SoundData data = g_Instance.GetSoundData(in_SoundType);
				if (data != null) {
					// Null when the sound's instance limit is reached or its category pool is
					// full.
					AudioSourceController audioSource = g_Instance.GetAudioSource(data);
					if (audioSource != null) {
						audioSource.transform.position = in_Position;
						audioSource.Play(data, in_Looped, in_Pitch);

						// The id names the pooled source, not the sound; once the source is reused
						// for another sound, the same id stops or queues that one.
						return audioSource.id;
					}
				}
			}

			// -1 means nothing was played; no controller id is negative because ids count up from
			// 0.
			return -1;
		}

		public static int PlaySound(SoundType in_SoundType, Transform in_Parent, bool in_Looped = false, float in_Pitch = 1.0f)
		{
			if (g_Instance != null && in_SoundType != SoundType.None) {
				// Retrieve corresponding SoundData
				SoundData data = g_Instance.GetSoundData(in_SoundType);
				if (data != null) {
					AudioSourceController audioSource = g_Instance.GetAudioSource(data);
					if (audioSource != null) {
						audioSource.transform.SetParent(in_Parent);
						audioSource.transform.localPosition = Vector3.zero;
						audioSource.Play(data, in_Looped, in_Pitch);
						
						return audioSource.id;
					}
				}
			}
			
			return -1;
		}

		public static void StopAllSounds(SoundType in_SoundType)
		{
			if (g_Instance != null) {
				SoundData data = g_Instance.GetSoundData(in_SoundType);
				if (data != null) {
					List<AudioSourceController> soundList = null;
					g_Instance.m_AudioSources.TryGetValue(data.categoryType, out soundList);
					if (soundList != null) {
						// Only sources whose current sound is this type are stopped; others in the
						// category keep playing.
						List<AudioSourceController> instances = soundList.FindAll(n => n.currentSoundType == in_SoundType);
						for (int j = 0; j < instances.Count; j++) {
							instances[j].Stop();
						}
					}
				}
			}
		}

		public static void StopAllSounds()
		{
			// Covers every category except None through the category overload.
			StopAllSounds(SoundCategory.CategoryType.Enemy);
			StopAllSounds(SoundCategory.CategoryType.Game);
			StopAllSounds(SoundCategory.CategoryType.Music);
			StopAllSounds(SoundCategory.CategoryType.PauseMusic);
			StopAllSounds(SoundCategory.CategoryType.Tower);
			StopAllSounds(SoundCategory.CategoryType.UI);
			StopAllSounds(SoundCategory.CategoryType.Weapon);
		}

		public static void StopAllSounds(SoundCategory.CategoryType in_CategoryType)
		{
			if (g_Instance != null) {
				List<AudioSourceController> soundList = null;
				g_Instance.m_AudioSources.TryGetValue(in_CategoryType, out soundList);
				if (soundList != null) {
					for (int j = 0; j < soundList.Count; j++) {
						// The level-won sound is left running even when its whole category is
						// stopped.
						if(soundList[j].currentSoundType != SoundType.Game_LevelWon)
							soundList[j].Stop();
					}
				}
			}
		}
		
		public static void StopSound(int in_AudioSourceID)
		{
			if (g_Instance != null) {
				AudioSourceController audioSourceController = GetAudioSourceController(in_AudioSourceID);
				if (audioSourceController != null) {
					audioSourceController.Stop();
				}
			}
		}
		
		/// <summary>
		/// Linear search through every pool; returns null for -1 or for an id that no pool holds.
		/// </summary>
		public static AudioSourceController GetAudioSourceController(int in_AudioSourceID)
		{
			if (g_Instance != null) {
				foreach (KeyValuePair<SoundCategory.CategoryType, List<AudioSourceController>> kvp in g_Instance.m_AudioSources) {
					List<AudioSourceController> controllers = kvp.Value;
					if (controllers != null) {
						for (int i = 0; i < controllers.Count; i++) {
							if (controllers [i].id == in_AudioSourceID) {
								return controllers [i];
							}
						}
					}
				}
			}
			
			return null;
		}

		public static List<AudioSourceController> GetActiveAudioSourceControllers(SoundCategory.CategoryType in_Category)
		{
			List<AudioSourceController> controllers = new List<AudioSourceController> ();
			if (g_Instance != null) {
				// Indexes the dictionary directly, so the category must have been mapped by
				// Initialise.
				foreach (AudioSourceController controller in g_Instance.m_AudioSources[in_Category]) {
					if(controller.isPlaying)
						controllers.Add(controller);
				}
			}

			return controllers;
		}

		private void UpdateSoundQueue(AudioSourceController in_Controller)
		{
			// The first entry for this source is removed and played; entries for other sources
			// keep their place.
			if (m_SoundQueue.Count > 0) {
				SoundQueueEntry entry = m_SoundQueue.FirstOrDefault(n => n != null && n.audioSourceController == in_Controller);
				if (entry != null) {
					m_SoundQueue = new Queue<SoundQueueEntry>(m_SoundQueue.Where(n => n != entry));
					Play (entry.audioSourceController, entry.soundData, entry.parent, entry.position, entry.loop, entry.pitch);
					if (m_SoundQueue.Any(n => n != null && n.audioSourceController == in_Controller)) {
						in_Controller.OnAudioClipEnded += HandleAudioClipEnded;
					}
				}
			}
		}

		private void Play(AudioSourceController in_Controller, SoundData in_SoundData, Transform in_Parent = null, Vector3 in_Position = default (Vector3), 
		                  bool in_Looped = false, float in_Pitch = 1.0f)
		{
			if (in_Controller != null && in_SoundData != null) {
				// Determine position
				if(in_Parent != null) {
					in_Controller.transform.SetParent(in_Parent);
					in_Controller.transform.localPosition = Vector3.zero;
				} else if(in_Position != default(Vector3)){
					in_Controller.transform.position = in_Position;
				} else {
					in_Controller.transform.position = Camera.main.transform.position;
				}
				
				in_Controller.Play(in_SoundData, in_Looped, in_Pitch);
			}
		}

		private void Initialise()
		{
			// Set type for each category
			m_Music.type		= SoundCategory.CategoryType.Music;
			m_PauseMusic.type	= SoundCategory.CategoryType.PauseMusic;
			m_UISounds.type		= SoundCategory.CategoryType.UI;
			m_GameSounds.type	= SoundCategory.CategoryType.Game;
			m_EnemySounds.type	= SoundCategory.CategoryType.Enemy;
			m_WeaponSounds.type	= SoundCategory.CategoryType.Weapon;
			m_TowerSounds.type	= SoundCategory.CategoryType.Tower;

			// Add sounds
			AddSoundsToMap(ref m_Music);
			AddSoundsToMap(ref m_PauseMusic);
			AddSoundsToMap(ref m_UISounds);
			AddSoundsToMap(ref m_GameSounds);
			AddSoundsToMap(ref m_EnemySounds);
			AddSoundsToMap(ref m_WeaponSounds);
			AddSoundsToMap(ref m_TowerSounds);

			// Removing first prevents a second subscription if Initialise runs again.
			PersistenceManager.OnSoundSettingChanged -= HandleOnSoundSettingChanged;
			PersistenceManager.OnSoundSettingChanged += HandleOnSoundSettingChanged;
			PersistenceManager.OnMusicSettingChanged -= HandleOnMusicSettingChanged;
			PersistenceManager.OnMusicSettingChanged += HandleOnMusicSettingChanged;

			// Volumes are read before any muting, so the stored values are the mixer's own levels
			// and never the muted -80.
			StoreInitialVolumes (m_SoundGroups);
			StoreInitialVolumes (m_MusicGroups);

			SetSoundsEnabled (PersistenceManager.IsSoundEnabled ());
			SetMusicEnabled (PersistenceManager.IsMusicEnabled ());
		}

		private void AddSoundsToMap(ref SoundCategory in_SoundCategory)
		{
			// A category whose type is already mapped is rejected whole, sounds and sources alike;
			// a duplicate SoundType inside an accepted category is skipped with an error, and the
			// first mapping stays.
			if (!m_AudioSources.ContainsKey(in_SoundCategory.type)) {
				foreach(SoundData sound in in_SoundCategory.sounds) {
					if(!m_Sounds.ContainsKey(sound.type)) {
						sound.categoryType = in_SoundCategory.type;
						m_Sounds.Add(sound.type, sound);
					} else {
						Debug.LogError("Sound of type " + sound.type + " is already mapped!");
					}
				}

				// Create AudioSource
				List<AudioSourceController> audioSourceList = new List<AudioSourceController>();
				// A positive cap builds the whole pool now; a cap of 0 leaves the pool empty for
				// GetAudioSource to grow on demand.
				if(in_SoundCategory.maxConcurrentSounds > 0) {
					for (int i = 0; i < in_SoundCategory.maxConcurrentSounds; i++) {
						AudioSourceController controller = AddAudioSource(in_SoundCategory);
						audioSourceList.Add(controller);
					}
				}

				m_AudioSources.Add(in_SoundCategory.type, audioSourceList);
			} else {
				Debug.LogError("Sound Category of type " + in_SoundCategory.type + " is already mapped!");
			}


		}

		private AudioSourceController GetAudioSource(SoundData in_SoundData)
		{
			if (in_SoundData != null) {
				List<AudioSourceController> soundList = null;
				m_AudioSources.TryGetValue(in_SoundData.categoryType, out soundList);
				if (soundList != null) {
					// Sources destroyed together with an object they were attached to are replaced.
					for (int i = 0; i < soundList.Count; i++) {
						if (soundList[i] == null) {
							soundList[i] = AddAudioSource(GetCategory(in_SoundData.categoryType));
						}
					}
					// Counts sources still holding this sound, including one whose clip has just
					// ended but whose Update has not yet cleared it.
					int numRunning = soundList.Count(n => n.currentSoundType == in_SoundData.type);
					// maxConcurrentInstances of 0 means no per-sound limit; with a limit of 2 and
					// two sources already on this sound, null is returned.
					if (numRunning < in_SoundData.maxConcurrentInstances || in_SoundData.maxConcurrentInstances == 0) {
						SoundCategory category = GetCategory (in_SoundData.categoryType);
						int numRunningAll = soundList.Count (n => n.isPlaying == true);
						AudioSourceController audioSource = null;
						// A free source is reused first; only when all are busy and the category
						// cap is 0 is a new one created and kept in the pool, otherwise the result
						// stays null.
						if(numRunningAll < soundList.Count) {
							audioSource = soundList.Find (n => n.isPlaying == false);
						} else if(category.maxConcurrentSounds == 0) {
							audioSource = AddAudioSource(category);
							m_AudioSources[in_SoundData.categoryType].Add(audioSource);
						}


						return audioSource;
					}
				}
			}
			
			return null;
		}

		private AudioSourceController AddAudioSource(SoundCategory in_Category) 
		{
			if (in_Category != null){
				// Each pooled source is a copy of the category's prefab, cleared of its clip and
				// parented under the manager.
				var newAudio = Instantiate (in_Category.audioSourceController);
				newAudio.audioSource.clip = null;

				newAudio.transform.parent		= transform;
				newAudio.transform.localPosition= Vector3.one;
				return newAudio;
			}
			
			return null;
		}
		
		private SoundData GetSoundData(SoundType in_SoundType)
		{
			SoundData data = null;
			m_Sounds.TryGetValue (in_SoundType, out data);
			return data;
		}
		
		/// <summary>
		/// Maps a category type back to its serialized category; None and unknown values give null.
		/// </summary>
		private SoundCategory GetCategory(SoundCategory.CategoryType in_CategoryType)
		{
			SoundCategory category = null;
			switch (in_CategoryType) {
			case SoundCategory.CategoryType.Enemy:
				category = m_EnemySounds;
				break;
			case SoundCategory.CategoryType.Game:
				category = m_GameSounds;
				break;
			case SoundCategory.CategoryType.Music:
				category = m_Music;
				break;
			case SoundCategory.CategoryType.PauseMusic:
				category = m_PauseMusic;
				break;
			case SoundCategory.CategoryType.UI:
				category = m_UISounds;
				break;
			case SoundCategory.CategoryType.Weapon:
				category = m_WeaponSounds;
				break;
			case SoundCategory.CategoryType.Tower:
				category = m_TowerSounds;
				break;
			}
				
			return category;
		}

		private void SetSoundsEnabled (bool in_Enabled)
		{
			SetAudioMixerGroupsEnabled (m_SoundGroups, in_Enabled);
		}

		private void SetMusicEnabled (bool in_Enabled)
		{
			SetAudioMixerGroupsEnabled (m_MusicGroups, in_Enabled);
		}

		/// <summary>
		/// Disabling writes -80 to each group's exposed parameter; enabling restores the volume
		/// stored at start, or 0 for a group that was never stored.
		/// </summary>
		private void SetAudioMixerGroupsEnabled (AudioMixerGroup[] in_AudioMixerGroups, bool in_Enabled)
		{
			for (int i = 0; i < in_AudioMixerGroups.Length; i++) {
				string parameter	= GetParameterName (in_AudioMixerGroups [i]);
				float volume		= m_AudioMixerGroupVolumes.ContainsKey (in_AudioMixerGroups [i]) ? m_AudioMixerGroupVolumes [in_AudioMixerGroups [i]] : 0.0f;
				if (in_Enabled) {
					m_MainAudioMixer.SetFloat (parameter, volume);
				} else {
					m_MainAudioMixer.SetFloat (parameter, -80.0f);
				}
			}
		}

		private void StoreInitialVolumes (AudioMixerGroup[] in_AudioMixerGroups)
		{
			for (int i = 0; i < in_AudioMixerGroups.Length; i++) {
				// A group listed in both arrays is stored only once, from its first read.
				if (!m_AudioMixerGroupVolumes.ContainsKey (in_AudioMixerGroups [i])) {
					string parameter	= GetParameterName (in_AudioMixerGroups [i]);
					float volume		= 0.0f;
					m_MainAudioMixer.GetFloat (parameter, out volume);
					m_AudioMixerGroupVolumes.Add (in_AudioMixerGroups [i], volume);
				}
			}
		}

		private string GetParameterName (AudioMixerGroup in_AudioMixerGroup)
		{
			// A group named Music, for example, is read and written through the parameter
			// VolumeMusic.
			return "Volume" + in_AudioMixerGroup.name;
		}
		
		/// <summary>
		/// Runs once per subscription because it unsubscribes before advancing the queue;
		/// exceptions go to ExceptionHandler so they do not escape the source's event call.
		/// </summary>
		private void HandleAudioClipEnded(AudioSourceController in_Controller, SoundData in_SoundData)
		{
			try {
				in_Controller.OnAudioClipEnded -= HandleAudioClipEnded;
				UpdateSoundQueue(in_Controller);
			} catch (System.Exception ex) {
				ExceptionHandler.HandleException(ex);
			}
		}

		private void HandleOnMusicSettingChanged (bool in_Enabled)
		{
			try {
				SetMusicEnabled (in_Enabled);
			} catch (System.Exception ex) {
				ExceptionHandler.HandleException(ex);
			}
		}

		private void HandleOnSoundSettingChanged (bool in_Enabled)
		{
			try {
				SetSoundsEnabled (in_Enabled);
			} catch (System.Exception ex) {
				ExceptionHandler.HandleException(ex);
			}
		}

		/// <summary>
		/// Falls back to searching the scene when no Awake has set the instance yet;
		/// AudioSourceController.Stop relies on this.
		/// </summary>
		public static AudioManager instance{
			get{
				if(g_Instance == null){
					g_Instance = FindObjectOfType<AudioManager>();
				}
				return g_Instance;
			}
		}

	}
}
