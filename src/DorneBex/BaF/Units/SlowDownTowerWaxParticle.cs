/*
 * A pooled wax blob that the slow-down tower throws at a path tile. It flies in an arc from the
 * tower's spawn point to the target, then leaves a wax particle on the ground by emitting into the
 * tower's ParticleSystem, and despawns itself. A blob that lands after its SlowDownState has ended
 * (or whose tower is gone) leaves no wax, since the state's OnExit has already faded the wax out.
 * The tower's ParticleSystem has to simulate in world space, as the tower turns while wax lies on
 * the ground.
 */
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class SlowDownTowerWaxParticle : MonoBehaviour
    {
        [SerializeField]
        private float m_FlightTime = 0.6f;
        [SerializeField]
        private float m_ArcHeight = 1.0f;
        [SerializeField]
        private int m_EmitCount = 1;

        private Vector3 m_From;
        private Vector3 m_To;
        private ParticleSystem m_ParticleSystem;
        private SlowDownState m_Owner;
        private float m_ElapsedTime;
        private bool m_IsFlying = false;

        public void Init(Vector3 in_From, Vector3 in_To, ParticleSystem in_ParticleSystem, SlowDownState in_Owner)
        {
            m_From = in_From;
            m_To = in_To;
            m_ParticleSystem = in_ParticleSystem;
            m_Owner = in_Owner;
            m_ElapsedTime = 0.0f;
            m_IsFlying = true;

            transform.position = in_From;
        }

        private void Update()
        {
            if (!m_IsFlying)
                return;

            m_ElapsedTime += Time.deltaTime;
            float t = m_FlightTime > 0.0f ? Mathf.Clamp01(m_ElapsedTime / m_FlightTime) : 1.0f;

            Vector3 position = Vector3.Lerp(m_From, m_To, t);
            position.y += m_ArcHeight * 4.0f * t * (1.0f - t);
            transform.position = position;

            if (t >= 1.0f)
                Land();
        }

        private void Land()
        {
            m_IsFlying = false;

            if (m_ParticleSystem != null && m_Owner != null && m_Owner.isActivated)
            {
                ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
                emitParams.position = m_To;
                m_ParticleSystem.Emit(emitParams, m_EmitCount);
            }

            m_ParticleSystem = null;
            m_Owner = null;
            ObjectPool.Despawn(gameObject);
        }
    }
}
