/*
 * An area weapon with a sphere trigger. Enemies entering it receive the weapon's debuffs, and
 * their on-off effects are removed when they leave.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class SupportWeapon : Weapon
    {
        protected SphereCollider m_Collider;

        /// <summary>
        /// Keeps the area of effect and the child sphere collider's radius equal. The collider is
        /// found in OnEnable, so a value set before then is only stored.
        /// </summary>
        public float radius {
            set {
                m_AreaOfEffect = value;

                if(m_Collider != null) {
                    m_Collider.radius = m_AreaOfEffect;
                }
            }

            get { return m_AreaOfEffect; }
        }

        void OnEnable()
        {
            m_Collider = GetComponentInChildren<SphereCollider>();
        }

        void OnTriggerEnter(Collider in_Collider)
        {
            EnemyUnitData enemyUnitData = in_Collider.GetComponent<EnemyUnitData>();

            if(enemyUnitData != null) {
                ApplyDebuffEffects(enemyUnitData);
            }
        }

        void OnTriggerExit(Collider in_Collider)
        {
            EnemyUnitData enemyUnitData = in_Collider.GetComponent<EnemyUnitData>();

            if(enemyUnitData != null) {
                RemoveOnOffEffects(enemyUnitData);
            }
        }
    }
}
