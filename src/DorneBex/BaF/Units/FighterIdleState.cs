/*
 * Friendly fighter that stays in place playing Idle and fires on nearby units. Each time its own
 * countdown expires it attacks the first unit GetUnitsInRange returns. It creates a weapon through
 * UnitManager at the target and aims it at the target's weaponTarget. The countdown uses the base
 * fireRate of weapon data read in OnEnter, so OnEnter must run before OnUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using DorneBex.BaF.Config;

namespace DorneBex.BaF.Units
{
    public class FighterIdleState : UnitAIFSMState
    {
		/// <summary>
		/// Countdown in seconds; it is zero on a new instance, so the first update can fire at
		/// once.
		/// </summary>
		float m_AttackTimer;
		WeaponAttributeContainer m_WeaponData;
		Transform m_ProjectileSpawnPoint;

		public FighterIdleState()
			: base()
		{
		}

        public override void OnEnter()
        {
            base.OnEnter();
			// All three triggers are reset before Idle is set, so no trigger queued by a previous
			// state can override it.
			m_AIController.animator.ResetTrigger("Idle");
			m_AIController.animator.ResetTrigger("Collect");
			m_AIController.animator.ResetTrigger("Fly");
			m_AIController.animator.SetTrigger("Idle");

            m_ProjectileSpawnPoint = transform;
			m_WeaponData = (m_AIController.unitData as FriendlyUnitData).weaponData;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
			
			m_AttackTimer -= Time.deltaTime;
			if (m_AttackTimer <= 0)
			{
				List<Unit> units = m_AIController.unit.GetUnitsInRange();
				if (units.Count > 0)
				{
					Attack(units[0]);
				}
				// The timer resets even when nothing was in range, so range is polled once per
				// cooldown: a fireRate of 2 re-checks every 0.5 s.
				m_AttackTimer = (m_WeaponData.fireRate > 0) ? 1 / m_WeaponData.fireRate : 1;
			}
        }

        public override void OnExit()
        {
			m_AIController.animator.ResetTrigger("Idle");
			m_AIController.animator.ResetTrigger("Collect");
			m_AIController.animator.ResetTrigger("Fly");
			base.OnExit();
        }

		private void Attack(Unit in_Unit)
		{
			// The spawn point becomes the target's own transform, replacing the one chosen in
			// OnEnter.
			m_ProjectileSpawnPoint = in_Unit.transform;
			
			Weapon weapon = UnitManager.Instance().CreateWeapon(m_WeaponData.weaponType);
			weapon.transform.position = m_ProjectileSpawnPoint.position;
			
			if ( m_WeaponData.spawnPositionDeviation != 0)
			{
				weapon.transform.position += Random.insideUnitSphere * m_WeaponData.spawnPositionDeviation;
			}
			Vector3 aimingDirection;
			if (in_Unit != null)
			{
				// The target must be an EnemyMobileUnit, because the aim runs from the spawn point
				// to its weaponTarget.
				aimingDirection = ((in_Unit as EnemyMobileUnit).weaponTarget - m_ProjectileSpawnPoint.position).normalized;
			}
			else
			{
				aimingDirection = m_ProjectileSpawnPoint.forward;		
			}
			weapon.Initialise(m_AIController.unitData as FriendlyUnitData, aimingDirection, in_Unit);
		}
	}
}
