/*
 * Shows a scorpion model with particles when started. When the level raises its healing-ended
 * event, it hides the model, replays the particles, stops emission and destroys the object five
 * seconds later.
 */
namespace DorneBex.BaF.Units
{
    using UnityEngine;
    using Utils;

    public class ScorpionHeal : MonoBehaviour
    {

        [SerializeField]
        private Renderer m_Scorpion = null;
        [SerializeField]
        private ParticleSystem m_ScorpionParticle = null;

        private float m_Livetime = 0;

        void Start ()
        {
            m_Scorpion.enabled = true;
            m_ScorpionParticle.Play ();
            Game.Level.OnInfectionHealingEnded += HandleInfectionHealingEnded;
        }

        void OnDestroy()
        {
            // Removes the handler from the static event so the event holds no reference to a
            // destroyed object; removing a handler that is already gone has no effect.
            Game.Level.OnInfectionHealingEnded -= HandleInfectionHealingEnded;
        }

        #region events
        void HandleInfectionHealingEnded ()
        {
            Game.Level.OnInfectionHealingEnded -= HandleInfectionHealingEnded;
            m_Scorpion.enabled = false;
            m_ScorpionParticle.Play ();
            // The object stays for five more seconds, which leaves time for the replayed
            // particles.
            Destroy (this.gameObject, 5);
            GetComponent<SphereCollider> ().enabled = false;
            GetComponentInChildren<ParticleSystem> ().enableEmission = false;

            this.enabled = false;
        }
        #endregion
    }
}
