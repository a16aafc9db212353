/*
 * Watch tower state that adds a pooled secondary weapon and a set of indicator lights on top of
 * the base tower behaviour. On entering, the weapon is created once from the unit data's secondary
 * type, placed under a chosen parent and scaled to the tower's current efficiency. Each update
 * passes the current target to a damage-increase weapon and lights the lights only while there is
 * a target. On exit, the weapon goes back to the pool and is forgotten, so the next entry creates
 * a new one. For the radius-increase type, a support update replaces the weapon with a freshly
 * created one.
 */
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units {
    public class WatchTowerUpgradeState : WatchTowerState {
        [SerializeField]
        private Transform m_Parent;

        [SerializeField]
        private Renderer[] m_Lights;

        private Weapon m_SecondWeapon;

        public WatchTowerUpgradeState() : base() {
        }

        public override void OnEnter() {
            base.OnEnter();

            // The null check keeps the weapon from being created again if it already exists.
            if (m_SecondWeapon == null) {
                m_SecondWeapon = UnitManager.Instance().CreateWeapon(m_FriendlyUnitData.secondaryWeaponType);
                m_SecondWeapon.transform.parent = m_Parent;
                // Zeroing the local position and rotation makes the weapon sit exactly on the
                // parent transform.
                m_SecondWeapon.transform.localPosition = Vector3.zero;
                m_SecondWeapon.transform.localRotation = Quaternion.identity;

                m_SecondWeapon.Initialise(m_FriendlyUnitData, Vector3.zero, null);

                // Range is applied after Initialise, so the weapon's radius reflects the tower's
                // current efficiency.
                SetRangeWithFactor(m_FriendlyUnitData.currentEfficiency);

                for (int i = 0; i < m_Lights.Length; i++) {
                    m_Lights[i].enabled = false;
                }
            }
        }

        public override void OnUpdate() {
            base.OnUpdate();

            // The target is cast to a mobile enemy; a target of any other kind is passed on as
            // null.
            if (m_SecondWeapon as IncreaseDamageWeapon != null) {
                (m_SecondWeapon as IncreaseDamageWeapon).SetTarget ( m_CurrentTarget as EnemyMobileUnit );
            }

            // The first light stands for all of them, so the lights are switched only when the
            // target state changes, not every frame.
            if (m_CurrentTarget != null && m_Lights.Length > 0 && ! m_Lights[0].enabled) {
                for (int i = 0; i < m_Lights.Length; i++) {
                    m_Lights[i].enabled = true;
                }
            } else if (m_CurrentTarget == null && m_Lights.Length > 0 && m_Lights[0].enabled) {
                for (int i = 0; i < m_Lights.Length; i++) {
                    m_Lights[i].enabled = false;
                }
            }
        }

        public override void OnExit() {
            base.OnExit();

            if ( m_SecondWeapon != null ) {
                ObjectPool.Despawn (m_SecondWeapon.gameObject);
            }
            // Clearing the reference makes the next OnEnter create a new weapon instead of reusing
            // the despawned one.
            m_SecondWeapon = null;

            for (int i = 0; i < m_Lights.Length; i++) {
                m_Lights[i].enabled = false;
            }
        }

        // override

        protected override void SetRangeWithFactor(float in_Factor) {
            base.SetRangeWithFactor(in_Factor);

            if (m_SecondWeapon != null) {
                // The weapon radius is the influence range times the factor, so 4 at an efficiency
                // of 1.5 becomes 6.
                float range = m_FriendlyUnitData.rangeOfInfluence;
                range *= in_Factor;

                if (m_SecondWeapon as SupportWeapon != null) {
                    (m_SecondWeapon as SupportWeapon).radius = range;
                }

                if (m_SecondWeapon as IncreaseRadiusWeapon != null) {
                    (m_SecondWeapon as IncreaseRadiusWeapon).UpdateTowerInRange();
                }
            }
        }

        protected override void UpdateSupportWeapon() {
            base.UpdateSupportWeapon();

            // Only the radius-increase type is rebuilt here; the other secondary types keep their
            // existing weapon.
            if (m_FriendlyUnitData.secondaryWeaponType != UnitManager.WeaponType.RadiusIncrease) {
                return;
            }

            if (m_SecondWeapon != null) {
                ObjectPool.Despawn(m_SecondWeapon.gameObject);
            }

            // The replacement follows the same setup steps as OnEnter.
            m_SecondWeapon = UnitManager.Instance().CreateWeapon(m_FriendlyUnitData.secondaryWeaponType);
            m_SecondWeapon.transform.parent = m_Parent;
            m_SecondWeapon.transform.localPosition = Vector3.zero;
            m_SecondWeapon.transform.localRotation = Quaternion.identity;

            m_SecondWeapon.Initialise(m_FriendlyUnitData, Vector3.zero, null);

            SetRangeWithFactor(m_FriendlyUnitData.currentEfficiency);

            if (m_SecondWeapon as IncreaseRadiusWeapon != null) {
                (m_SecondWeapon as IncreaseRadiusWeapon).InitRadiusIncrease();
            }
        }
    }
}
