// Stand-in for UnityEngine.AudioSource (Unity can't run here): plays nothing, but keeps its settings and is playing from Play until its clip's length (divided by pitch) of unscaled time has passed, or for good when looping.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;

        // Run-time state. Audio ignores Time.timeScale in Unity, so the clock is Time.unscaledTime.
        private bool m_Playing;
        private float m_Position;        // seconds into the clip at m_Stamp
        private float m_Stamp;

        private void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
                Play();
        }

        private void OnDisable()
        {
            m_Playing = false;
        }

        // Changing the clip stops the sound, as in Unity.
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (ReferenceEquals(value, m_Clip))
                    return;
                m_Playing = false;
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { Settle(); m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { Settle(); m_Loop = value; }
        }

        public bool isPlaying
        {
            get
            {
                Settle();
                return m_Playing;
            }
        }

        // Starts the clip from the beginning; without a clip (or on an inactive source) nothing plays.
        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled)
            {
                m_Playing = false;
                return;
            }
            m_Playing = true;
            m_Position = 0f;
            m_Stamp = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Position = 0f;
        }

        // Moves the play position up to now; a non-looping clip that has reached its end stops.
        private void Settle()
        {
            float now = Time.unscaledTime;
            if (!m_Playing)
            {
                m_Stamp = now;
                return;
            }
            if (m_Clip == null)
            {
                m_Playing = false;
                return;
            }
            m_Position += (now - m_Stamp) * Mathf.Abs(m_Pitch);
            m_Stamp = now;
            float length = m_Clip.length;
            if (m_Loop)
            {
                if (length > 0f)
                    m_Position %= length;
            }
            else if (m_Position >= length)
            {
                m_Playing = false;
                m_Position = 0f;
            }
        }
    }
}
