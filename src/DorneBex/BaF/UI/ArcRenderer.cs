/*
 * Emits particles at random points along a curved path between two positions, with each point
 * lifted by a curve so that together they trace an arc. EmitParticleBurst turns elapsed frame time
 * into a whole number of particles at a fixed rate, keeps the fractional remainder for later
 * calls, and passes each particle to EmitParticle with a random 0..1 parameter. OnEnable must have
 * found the particle system before either method is called.
 */
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class ArcRenderer : MonoBehaviour
    {
        [SerializeField]
        private float m_ArcHeight = 2f;
        [SerializeField]
        private float m_ParticlesPerSecond = 90f;
        [SerializeField]
        private AnimationCurve m_Arc;
        [SerializeField]
        private Color m_DefaultColor;
        [SerializeField]
            private Color m_HighlightColor;

        public Color defaultColor
        {
            get { return m_DefaultColor; }
            set { m_DefaultColor = value; }
        }

        public Color highlightColor
        {
            get { return m_HighlightColor; }
            set { m_HighlightColor = value; }
        }

        private ParticleSystem m_ParticleSystem;
        /// <summary>
        /// Fraction of a particle carried between calls, so a rate below one particle per frame
        /// still emits over several frames.
        /// </summary>
        private float m_ParticlesToBurst = 0f;

        private void OnEnable()
        {
            // Uses the first particle system on this object or its children, inactive ones
            // included, so the hierarchy needs at least one.
            m_ParticleSystem = GetComponentsInChildren<ParticleSystem>(true)[0];
        }

        private float GetYValue(float in_NormalizedX)
        {
            return m_Arc.Evaluate(in_NormalizedX);
        }

        public void EmitParticleBurst(Vector3 in_StartPosition, Vector3 in_EndPosition, Color in_Color)
        {
            // Example: at 90 per second and a 0.016 s frame, 1.44 accumulates, one particle is
            // emitted and 0.44 is kept for the next call.
            m_ParticlesToBurst += Time.deltaTime * m_ParticlesPerSecond;
            int burstAmount = Mathf.FloorToInt(m_ParticlesToBurst);
            m_ParticlesToBurst -= burstAmount;

            for(int i = 0 ; i < burstAmount ; ++i)
            {
                EmitParticle(in_StartPosition, in_EndPosition, Random.value, in_Color);
            }
        }

        public void EmitParticle(Vector3 in_StartPosition, Vector3 in_EndPosition, float in_Parameter, Color in_Color)
        {
            // Linear position at in_Parameter, 0 at start and 1 at end. The curve value at the
            // same parameter, scaled by m_ArcHeight, is then added to y.
            Vector3 position = in_StartPosition + (in_EndPosition - in_StartPosition) * in_Parameter;
            float height = GetYValue(in_Parameter) * m_ArcHeight;
            position.y += height;
            // Each velocity axis is random within plus or minus startSpeed, and size varies
            // between 0.5 and 1.5 times startSize.
            m_ParticleSystem.Emit(position, m_ParticleSystem.startSpeed * new Vector3(2f * Random.value - 1.0f, 2f * Random.value - 1.0f, 2f * Random.value - 1.0f),
                m_ParticleSystem.startSize * Random.Range(0.5f, 1.5f), m_ParticleSystem.startLifetime, in_Color);
        }
    }
}
