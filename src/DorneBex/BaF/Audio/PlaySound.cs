/*
 * Plays one chosen sound through AudioManager, either when the object becomes active or when a
 * Button on the same object is clicked. Play keeps the ID that AudioManager returns, and OnDisable
 * uses that ID to stop a looping sound that is still running. OnEnable clears the ID first. For
 * pooled objects it skips autoplay until the object has been disabled once, so their first
 * activation is silent.
 */
namespace DorneBex.BaF.Audio
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Plays the defined sound when this GameObject is enabled.
    /// </summary>
    public class PlaySound : MonoBehaviour
    {
        /// <summary>
        /// Defines if the AudioSource is a pooled, when its defined by script.
        /// </summary>
        [SerializeField]
        private bool m_PooledObject = true;

        /// <summary>
        /// Start playing the sound automatically when GameObject is set active.
        /// </summary>
        [SerializeField]
        private bool m_PlayAutomatically = true;

        /// <summary>
        /// The sound type of the sound to play.
        /// </summary>
        [SerializeField]
        private SoundType m_Sound;

        /// <summary>
        /// Defines if the sound is a loop or a one shot.
        /// </summary>
        [SerializeField]
        private bool m_Loop;

        /// <summary>
        /// Defines if the sound is a 3D sound.
        /// </summary>
        [SerializeField]
        private bool m_Is3DSound;

        /// <summary>
        /// Defines if the object has been disabled at least once.
        /// </summary>
        private bool m_Enabled;

        /// <summary>
        /// The AudioSource ID
        /// </summary>
        private int m_AudioSourceID = -1;

        // Use this for initialization
        private void Start()
        {
            // Start runs only once per component, so the click listener is added once, however
            // often the object is toggled.
            if (this.GetComponent<Button>() != null)
            {
                this.GetComponent<Button>().onClick.AddListener(delegate()
                {
                    this.Play();
                });
            }
        }

        private void OnDisable()
        {
            this.m_Enabled = true;
            if (this.m_AudioSourceID != -1)
            {
                AudioSourceController audioSource = AudioManager.GetAudioSourceController(m_AudioSourceID);
                if (audioSource != null)
                {
                    if (audioSource.isPlaying)
                    {
                        // The source may have been given to another sound since Play, so it is
                        // stopped only while it still plays this sound type. One-shot sounds are
                        // left to finish.
                        if (audioSource.currentSoundType == this.m_Sound)
                        {
                            if (this.m_Loop)
                            {
                                audioSource.Stop();
                            }
                        }
                    }
                }
            }
        }

        private void OnEnable()
        {
            // Drops the ID from an earlier activation, so OnDisable cannot act on a source that
            // this activation never started.
            this.m_AudioSourceID = -1;
            if (this.m_Enabled || this.m_PooledObject == false)
            {
                if (this.m_PlayAutomatically)
                {
                    this.Play();
                }
            }
        }

        /// <summary>
        /// Each call overwrites the stored ID, so OnDisable can only stop the most recent sound.
        /// </summary>
        public void Play()
        {
            if (m_Is3DSound)
            {
                this.m_AudioSourceID = AudioManager.PlaySound(this.m_Sound, this.transform, m_Loop, 1f);
            }
            else
            {
                this.m_AudioSourceID = AudioManager.PlaySound(this.m_Sound, m_Loop, 1f);
            }
        }
    }
}
