/*
 * Base for towers whose effect comes from a pooled support weapon placed at the tower rather than
 * from projectiles. On entry it creates the weapon and sets its radius to range of influence times
 * current efficiency, then rebuilds it once more at end of frame. Level-ups rebuild the weapon;
 * efficiency changes only rescale it. Exit returns the weapon to the pool before the base state
 * unsubscribes its events.
 */
using System;
using System.Collections;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class SupportTowerBaseState : TowerBaseState
    {
        [SerializeField] protected Transform m_RangeVisualisationSphere;

        /// <summary>
        /// Owned by this state: replaced by UpdateSupportWeapon and despawned on exit.
        /// </summary>
        protected Weapon m_SupportWeapon;

        public SupportTowerBaseState() : base()
        {

        }

        public override void OnEnter ()
        {
            base.OnEnter ();
            UpdateSupportWeapon ();
            // A second rebuild after the frame ends, skipped if the weapon was already released by
            // then.
            StartCoroutine (UpdateSupportWeaponRoutine ());
        }

        public override void OnUpdate ()
        {
            base.OnUpdate ();
        }

        public override void OnExit ()
        {
            // Despawned before base.OnExit so the weapon does not outlive the state.
            if (m_SupportWeapon != null)
            {
                ObjectPool.Despawn (m_SupportWeapon.gameObject);
                m_SupportWeapon = null;
            }

            base.OnExit ();
        }

        protected virtual void SetRangeWithFactor (float in_Factor)
        {
            if (m_SupportWeapon == null)
            {
                return;
            }

            // Radius scales with the factor: range 4 at efficiency 0.5 gives radius 2.
            float radius = m_FriendlyUnitData.rangeOfInfluence;

            radius *= in_Factor;

            (m_SupportWeapon as SupportWeapon).radius = radius;
        }

        protected virtual void UpdateSupportWeapon ()
        {
            if (m_SupportWeapon != null)
            {
                // The old weapon goes back to the pool before its replacement is made, so only one
                // is ever out per state.
                ObjectPool.Despawn (m_SupportWeapon.gameObject);
            }

            m_SupportWeapon = UnitManager.Instance().CreateWeapon(m_WeaponData.weaponType);
            m_SupportWeapon.transform.position = m_AIController.unit.transform.position;
            // Zero direction and no target: the support weapon is placed at the tower, not aimed.
            m_SupportWeapon.Initialise (m_FriendlyUnitData, Vector3.zero, null);

            SetRangeWithFactor (m_FriendlyUnitData.currentEfficiency);
        }

        IEnumerator UpdateSupportWeaponRoutine ()
        {
            yield return new WaitForEndOfFrame ();

            if (m_SupportWeapon != null)
            {
                UpdateSupportWeapon ();
            }
        }

        protected override void OnEfficiencyChanged (float in_CurrentEfficiency)
        {
            try
            {
                base.OnEfficiencyChanged (in_CurrentEfficiency);
                // Efficiency changes rescale the existing weapon without recreating it.
                SetRangeWithFactor (m_FriendlyUnitData.currentEfficiency);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        protected override void OnUnitEnterRange (MobileUnit in_Unit)
        {
            try
            {
                base.OnUnitEnterRange (in_Unit);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        protected override void OnUnitExitRange (MobileUnit in_Unit)
        {
            try
            {
                base.OnUnitExitRange (in_Unit);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        protected override void OnLevelUp (FriendlyUnitData in_UnitData, int in_NewLevel)
        {
            try
            {
                base.OnLevelUp (in_UnitData, in_NewLevel);

                // Rebuilt after a level-up so the weapon and its radius follow the current weapon
                // data and efficiency.
                UpdateSupportWeapon ();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }
    }
}
