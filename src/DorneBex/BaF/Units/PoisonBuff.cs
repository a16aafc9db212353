/*
 * Deals damage over time to the MobileUnit on the same object, then removes itself. Initialize
 * must run first to set the duration, damage and unit.
 */
using UnityEngine;
using DorneBex.Utils;

namespace DorneBex.BaF.Units
{
    public class PoisonBuff : MonoBehaviour
    {
        private float m_DotDuration;
        private float m_DotDamage;
        private MobileUnit m_Unit;

        void Update()
        {
            m_DotDuration -= Time.deltaTime;
            // Damage is per second, so 10 for 3 seconds totals about 30.
            m_Unit.TakeDamage(m_DotDamage * Time.deltaTime);

            if(m_DotDuration < 0.0f) {
                enabled = false;
                Destroy(this);
            }
        }

        public void Initialize(float in_DotDuration, float in_DotDamage) {
            m_DotDamage = in_DotDamage;
            m_DotDuration = in_DotDuration;
            m_Unit = GetComponent<MobileUnit>();
        }
    }
}
