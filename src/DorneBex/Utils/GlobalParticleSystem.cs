/*
 * One shared, scene-wide particle system (blood splashes, radius-increase rings) that many units
 * emit into instead of each carrying its own. Its ParticleSystem must simulate in world space, so
 * particles already emitted stay where they are when the next emission moves the system.
 */
using UnityEngine;

namespace DorneBex.Utils
{
    public class GlobalParticleSystem : MonoBehaviour
    {
        public enum GlobalParticleType
        {
            BloodOne,
            BloodTwo,
            RadiusIncrease,
        }

        [SerializeField]
        private GlobalParticleType m_Type;
        [SerializeField]
        private ParticleSystem m_ParticleSystem;

        /// <summary>
        /// Emits in_Count particles at in_Position. With in_ApplyShape the system is moved there and
        /// its shape module spreads the particles around that point; without it they start exactly
        /// at in_Position.
        /// </summary>
        public void Emit(Vector3 in_Position, int in_Count, bool in_ApplyShape)
        {
            ParticleSystem system = GetParticleSystem();
            if (system == null || in_Count <= 0)
                return;

            if (in_ApplyShape)
            {
                system.transform.position = in_Position;
                system.Emit(in_Count);
            }
            else
            {
                ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
                emitParams.position = in_Position;
                system.Emit(emitParams, in_Count);
            }
        }

        #region Accessors

        public GlobalParticleType type { get { return m_Type; } }

        #endregion

        private ParticleSystem GetParticleSystem()
        {
            if (m_ParticleSystem == null)
                m_ParticleSystem = GetComponentInChildren<ParticleSystem>();
            return m_ParticleSystem;
        }
    }
}
