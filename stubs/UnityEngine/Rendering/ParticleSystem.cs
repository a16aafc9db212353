// Stand-in for UnityEngine.ParticleSystem, the 5.x API (Unity can't run here): particles are kept in a list with their remaining lifetime; the list ages, emits at emissionRate and ends by Time.time each time it is looked at; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            internal Vector3 m_Position;
            internal Vector3 m_Velocity;
            internal float m_Size;
            internal Color32 m_Color;
            internal float m_Lifetime;       // remaining
            internal float m_StartLifetime;

            // The remaining lifetime in seconds; the particle dies when it reaches 0.
            public float lifetime
            {
                get { return m_Lifetime; }
                set { m_Lifetime = value; }
            }

            public float startLifetime
            {
                get { return m_StartLifetime; }
                set { m_StartLifetime = value; }
            }
        }

        public struct EmitParams
        {
            internal Vector3 m_Position;
            internal bool m_PositionSet;

            public Vector3 position
            {
                get { return m_Position; }
                set { m_Position = value; m_PositionSet = true; }
            }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private float m_StartSpeed = 5f;
        [SerializeField] private float m_StartSize = 1f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private bool m_EnableEmission = true;
        [SerializeField] private float m_EmissionRate = 10f;

        // Run-time state: not serialized, so a clone starts fresh.
        private readonly List<Particle> m_Particles = new List<Particle>();
        private bool m_Playing;           // playing, or stopped but particles still alive
        private bool m_Emitting;          // playing and not yet stopped / out of duration
        private bool m_Controlled;        // Play or Stop was called: playOnAwake no longer applies
        private float m_PlayTime;         // Time.time of the last Play
        private float m_LastSync = -1f;   // Time.time up to which the list is aged
        private float m_EmitDebt;         // fraction of a particle owed by the emission rate

        public bool isPlaying { get { Sync(); return m_Playing; } }

        public bool isStopped { get { Sync(); return !m_Playing; } }

        public float duration { get { return m_Duration; } }

        public float startLifetime
        {
            get { return m_StartLifetime; }
            set { m_StartLifetime = value; }
        }

        public float startSpeed
        {
            get { return m_StartSpeed; }
            set { m_StartSpeed = value; }
        }

        public float startSize
        {
            get { return m_StartSize; }
            set { m_StartSize = value; }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public int maxParticles
        {
            get { return m_MaxParticles; }
            set { Sync(); m_MaxParticles = Math.Max(0, value); Trim(); }
        }

        public bool enableEmission
        {
            get { return m_EnableEmission; }
            set { Sync(); m_EnableEmission = value; }
        }

        public float emissionRate
        {
            get { return m_EmissionRate; }
            set { Sync(); m_EmissionRate = value; }
        }

        // Play, Stop and Clear act on the child systems too, as Unity's default withChildren = true does.
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.PlaySelf();
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.StopSelf();
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.ClearSelf();
        }

        // Emits at the system's position with its start values, whether it plays or not.
        public void Emit(int count)
        {
            Sync();
            Vector3 position = Position();
            for (int i = 0; i < count; ++i)
                Add(NewParticle(position, m_StartLifetime));
        }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            Sync();
            Particle p = NewParticle(position, lifetime);
            p.m_Velocity = velocity;
            p.m_Size = size;
            p.m_Color = color;
            Add(p);
        }

        public void Emit(EmitParams emitParams, int count)
        {
            Sync();
            Vector3 position = emitParams.m_PositionSet ? emitParams.m_Position : Position();
            for (int i = 0; i < count; ++i)
                Add(NewParticle(position, m_StartLifetime));
        }

        // Copies the living particles into the array; returns how many were copied.
        public int GetParticles(Particle[] particles)
        {
            Sync();
            if (particles == null)
                return 0;
            int count = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, count);
            return count;
        }

        // Replaces the particles by the first `size` of the array; those with no lifetime left die.
        public void SetParticles(Particle[] particles, int size)
        {
            Sync();
            m_Particles.Clear();
            if (particles != null)
            {
                for (int i = 0; i < Math.Min(size, particles.Length); ++i)
                {
                    if (particles[i].m_Lifetime > 0f)
                        m_Particles.Add(particles[i]);
                }
            }
            Trim();
            EndIfDone();
        }

        private IEnumerable<ParticleSystem> Systems(bool in_WithChildren)
        {
            if (!in_WithChildren || gameObject == null)
                return new ParticleSystem[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        private void PlaySelf()
        {
            Sync();
            m_Controlled = true;
            if (m_Playing && m_Emitting)
                return;
            m_Playing = true;
            m_Emitting = true;
            m_PlayTime = Time.time;
            m_EmitDebt = 0f;
        }

        private void StopSelf()
        {
            Sync();
            m_Controlled = true;
            m_Emitting = false;
            EndIfDone();
        }

        private void ClearSelf()
        {
            Sync();
            m_Particles.Clear();
            EndIfDone();
        }

        private Vector3 Position()
        {
            return gameObject != null ? transform.position : Vector3.zero;
        }

        private Particle NewParticle(Vector3 in_Position, float in_Lifetime)
        {
            return new Particle
            {
                m_Position = in_Position,
                m_Velocity = Vector3.zero,
                m_Size = m_StartSize,
                m_Color = m_StartColor,
                m_Lifetime = in_Lifetime,
                m_StartLifetime = in_Lifetime,
            };
        }

        private void Add(Particle in_Particle)
        {
            if (in_Particle.m_Lifetime > 0f && m_Particles.Count < m_MaxParticles)
                m_Particles.Add(in_Particle);
        }

        private void Trim()
        {
            if (m_Particles.Count > m_MaxParticles)
                m_Particles.RemoveRange(m_MaxParticles, m_Particles.Count - m_MaxParticles);
        }

        private void EndIfDone()
        {
            if (!m_Emitting && m_Particles.Count == 0)
                m_Playing = false;
        }

        // Brings the list up to Time.time: starts a playOnAwake system the first time it is seen
        // active, ages and removes particles, emits by rate while emitting and ends a non-looping
        // system after its duration.
        private void Sync()
        {
            float now = Time.time;
            if (!m_Controlled && m_PlayOnAwake && gameObject != null && !gameObject.m_IsAsset && gameObject.activeInHierarchy)
            {
                m_Controlled = true;
                m_Playing = true;
                m_Emitting = true;
                m_PlayTime = now;
                m_EmitDebt = 0f;
            }
            if (m_LastSync < 0f || now < m_LastSync)
            {
                m_LastSync = now;
                return;
            }
            float from = m_LastSync;
            float dt = now - from;
            m_LastSync = now;
            if (dt <= 0f)
                return;

            for (int i = m_Particles.Count - 1; i >= 0; --i)
            {
                Particle p = m_Particles[i];
                p.m_Lifetime -= dt;
                p.m_Position += p.m_Velocity * dt;
                if (p.m_Lifetime <= 0f)
                    m_Particles.RemoveAt(i);
                else
                    m_Particles[i] = p;
            }

            if (m_Playing && m_Emitting)
            {
                float end = m_Loop ? now : Math.Min(now, m_PlayTime + m_Duration);
                if (m_EnableEmission && m_EmissionRate > 0f && end > from)
                {
                    float owed = m_EmitDebt + (end - from) * m_EmissionRate;
                    int count = (int)owed;
                    m_EmitDebt = owed - count;
                    float step = 1f / m_EmissionRate;
                    Vector3 position = Position();
                    // Particle k was born at end - k * step and has aged since.
                    for (int k = 0; k < count; ++k)
                    {
                        Particle p = NewParticle(position, m_StartLifetime);
                        p.m_Lifetime -= now - (end - k * step);
                        Add(p);
                    }
                }
                if (!m_Loop && now >= m_PlayTime + m_Duration)
                    m_Emitting = false;
            }
            EndIfDone();
        }
    }
}
