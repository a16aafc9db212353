// Stand-in for UnityEngine.AudioClip (Unity can't run here): a named silent sound whose length comes from data (m_Length, 1 s for a placeholder).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length = 1f;

        private AudioClip() { }

        public float length { get { return m_Length; } }
    }
}
