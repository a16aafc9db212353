/*
 * Runs a pooled gas cloud that applies debuffs to enemies entering its trigger and removes their
 * on-off effects when they leave. Initialise starts the particles, sizes the child sphere collider
 * to the area of effect, resets the lifetime and starts StartGas. StartGas keeps the collider off
 * for the particle system's duration. Update counts the lifetime down and returns the object to
 * the pool when it runs out.
 */
namespace DorneBex.BaF.Units
{
    using DorneBex.Utils.ObjectPooling;
    using System.Collections;
    using UnityEngine;

    public class Gas : Weapon
    {
        #region Attributes
        /// <summary>
        /// Initialise sets this to m_LiveTime, so the 10 here only applies before the first
        /// Initialise.
        /// </summary>
        float m_currentLiveTime = 10.0f;

        #endregion

        #region Unity callbacks
		private void OnTriggerEnter(Collider in_Collider)
        {
            EnemyUnitData l_EnemyUnitData = in_Collider.GetComponent<EnemyUnitData>();

            if (l_EnemyUnitData != null)
            {
                ApplyDebuffEffects(l_EnemyUnitData);
            }
        }

        private void OnTriggerExit(Collider in_Collider)
        {
            EnemyUnitData l_EnemyUnitData = in_Collider.GetComponent<EnemyUnitData>();

            if (l_EnemyUnitData != null)
            {
                RemoveOnOffEffects(l_EnemyUnitData);
            }
        }
        #endregion

        #region Protected methods

        void Update()
        {
            m_currentLiveTime -= Time.deltaTime;
            if (m_currentLiveTime < 0)
            {
                // Coroutines are stopped first so a pending StartGas cannot turn the collider back
                // on for a pooled object; the counter is then refilled so the next use starts with
                // a full lifetime.
                this.StopAllCoroutines ();
                ObjectPool.Despawn(this.gameObject);
                m_currentLiveTime = m_LiveTime;
            }
        }

        #endregion

        #region Public methods
        public override void Initialise(FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            base.Initialise(in_UnitData, in_Direction, in_Target);
            if (!GetComponent<ParticleSystem>().isPlaying)
            {
                GetComponent<ParticleSystem>().Play();
            }

            // The trigger radius equals m_AreaOfEffect in the collider's local units.
            GetComponentInChildren<SphereCollider> ().radius = m_AreaOfEffect;
            m_currentLiveTime = m_LiveTime;

            StartCoroutine(StartGas());

        }
        #endregion

        #region Private methods
        IEnumerator StartGas()
        {
            // Enemies cannot trigger the gas until the particle duration has passed; each
            // particle's lifetime is set to the weapon's live time.
            GetComponent<Collider>().enabled = false;
            GetComponent<ParticleSystem>().startLifetime = m_LiveTime;

            yield return new WaitForSeconds(GetComponent<ParticleSystem>().duration);
            GetComponent<Collider>().enabled = true;
        }

        #endregion
    }
}
