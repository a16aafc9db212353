/*
 * Extends the wax tower with a direct attack: after the base behaviour each update, it picks a
 * target and turns toward it. When the attack timer has run out and the turret is within 5 degrees
 * of the target, it triggers the "Explosion" animation and spawns the secondary weapon aimed at
 * that target.
 */
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class SlowDownStunUpgradeState : SlowDownState
    {
        public SlowDownStunUpgradeState() : base()
        {

        }

        public override void OnEnter ()
        {
            base.OnEnter ();
        }

        public override void OnUpdate ()
        {
            base.OnUpdate ();

            // Target an enemy and explode at him
            Unit target = GetTarget ();
            if (target != null)
            {
                // Runs after base.OnUpdate has turned toward the wax tile, so this turn toward the
                // enemy is the rotation stored last in the frame.
                float targetDiffAngle = TurnToTarget (target);

                if (m_AttackTimer <= 0 && targetDiffAngle < 5)
                {
                    float fireRate = (m_AIController.unitData as FriendlyUnitData).secondaryWeaponData.fireRate;
                    // Delay is one over the secondary weapon's rate, e.g. 2 shots per second gives
                    // 0.5 seconds; a rate of zero or below falls back to 1 second.
                    m_AttackTimer = fireRate > 0 ? 1.0f / fireRate : 1;
                    Attack (target);
                }
            }
        }

        public override void OnExit ()
        {
            base.OnExit ();
        }


        protected override void Attack (Unit in_Unit)
        {
            if (m_AIController != null)
            {
                m_AIController.animator.SetTrigger ("Explosion");
            }

            Weapon weapon = UnitManager.Instance().CreateWeapon(m_UnitAttributes.secondWeaponType);
            weapon.transform.position = m_ProjectileSpawnPoint.position;
            // The direction is the raw offset from the spawn point to the target, not normalised
            // as in the base Attack.
            weapon.Initialise(m_AIController.unitData as FriendlyUnitData, in_Unit.transform.position - m_ProjectileSpawnPoint.transform.position, null);
        }
    }
}
