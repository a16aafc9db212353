/*
 * A scene particle effect that gameplay switches on and off (e.g. the fog over a honey dew field).
 */
using UnityEngine;

namespace DorneBex.Utils
{
    public class GlobalParticleInstance : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem m_ParticleSystem;

        public void Play()
        {
            ParticleSystem system = GetParticleSystem();
            if (system != null && !system.isPlaying)
                system.Play();
        }

        /// <summary>
        /// Stops emitting; particles already alive fade out on their own.
        /// </summary>
        public void Stop()
        {
            ParticleSystem system = GetParticleSystem();
            if (system != null)
                system.Stop();
        }

        private ParticleSystem GetParticleSystem()
        {
            if (m_ParticleSystem == null)
                m_ParticleSystem = GetComponentInChildren<ParticleSystem>();
            return m_ParticleSystem;
        }
    }
}
