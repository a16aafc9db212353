/*
 * Common state for tower AI. On entry it caches the unit data, weapon data, attributes and a
 * priority heap built at the tower's position, then subscribes to range, efficiency, level-up,
 * manual-target and turret-override events, removing each handler first so re-entry never doubles
 * it. Turning is split: TurnToTarget only computes a smoothed rotation into m_TurretRotation, and
 * LateUpdate, which Unity calls after animations are applied, copies it onto the turret. Targeting
 * prefers a touch-selected manual target, otherwise the highest-priority unit in range. Attacks
 * spawn a weapon immediately or on the animator's next event, and the attack timer counts down
 * scaled by efficiency.
 */
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.Utils;
using UnityEngine;
using System;

namespace DorneBex.BaF.Units
{
    public class TowerBaseState : UnitAIFSMState
    {
        [SerializeField] protected Transform m_ProjectileSpawnPoint;
        /// <summary>
        /// Multiplied by deltaTime to form the Lerp factor: 5 at 60 frames per second moves about
        /// 8% of the remaining angle per frame.
        /// </summary>
        [SerializeField] protected float m_RotationSmoothing = 5.0f;
        /// <summary>
        /// When true, InitialiseAttack fires at once and triggers the animation alongside, instead
        /// of waiting for an animation event.
        /// </summary>
        [SerializeField] protected bool m_ContiniousShooting = false;

        /// <summary>
        /// Seconds until the next attack is allowed; OnUpdate counts it down and subclasses reset
        /// it after attacking.
        /// </summary>
        protected float m_AttackTimer = 0;

        protected Unit m_CurrentTarget;
        /// <summary>
        /// Touch-selected target; GetTarget returns it ahead of the priority heap until it is
        /// deselected, leaves range or is destroyed.
        /// </summary>
        protected Unit m_ManualTarget;
        protected float m_FireRate;
        protected float m_BoostFactor = 1.0f;
        protected float m_NectarStarvationFactor = 1.0f;

        protected WeaponAttributeContainer m_WeaponData;
        protected FriendlyUnitAttributeContainer m_UnitAttributes;

        protected PriorityHeap m_TargetingPriorityHeap;
        /// <summary>
        /// Rotation written by TurnToTarget and applied to the turret in LateUpdate.
        /// </summary>
        protected Quaternion m_TurretRotation;
        protected Transform m_Turret;
        protected FriendlyUnitData m_FriendlyUnitData;

        public TowerBaseState() : base()
        {

        }

        void LateUpdate ()
        {
            // Applied only while this state is active and the tower has a turret.
            if (m_IsActive && m_Turret != null)
            {
                m_Turret.rotation = m_TurretRotation;
            }
        }

        public override void OnEnter ()
        {
            base.OnEnter ();

            m_FriendlyUnitData = m_AIController.unitData as FriendlyUnitData;
            m_WeaponData = m_FriendlyUnitData.weaponData;
            m_UnitAttributes = m_AIController.unitData.attributeContainer as FriendlyUnitAttributeContainer;
            // The heap is given the tower's position at entry time.
            m_TargetingPriorityHeap = new PriorityHeap (m_FriendlyUnitData.prioritySettings, transform.position);

            // Applies the current efficiency to the animator right away rather than waiting for
            // the first change event.
            OnEfficiencyChanged (m_FriendlyUnitData.currentEfficiency);

            m_AIController.unit.OnUnitEnterRange -= OnUnitEnterRange;
            m_AIController.unit.OnUnitEnterRange += OnUnitEnterRange;

            m_AIController.unit.OnUnitExitRange -= OnUnitExitRange;
            m_AIController.unit.OnUnitExitRange += OnUnitExitRange;

            m_FriendlyUnitData.OnEfficiencyChanged -= OnEfficiencyChanged;
            m_FriendlyUnitData.OnEfficiencyChanged += OnEfficiencyChanged;

            m_FriendlyUnitData.OnUnitLevelUp -= OnLevelUp;
            m_FriendlyUnitData.OnUnitLevelUp += OnLevelUp;

            m_AIController.unit.OnUnitExitRange -= OnUnitExitRange;
            m_AIController.unit.OnUnitExitRange += OnUnitExitRange;

            // Touch control is optional; without it no manual target can be selected.
            TowerTouchControl towerTouchControl = m_AIController.unit.GetComponent<TowerTouchControl> ();

            if (towerTouchControl != null)
            {
                towerTouchControl.OnEnemyTargetSelected -= OnManualTargetSelected;
                towerTouchControl.OnEnemyTargetSelected += OnManualTargetSelected;

                towerTouchControl.OnEnemyTargetDeselected -= OnManualTargetDeselected;
                towerTouchControl.OnEnemyTargetDeselected += OnManualTargetDeselected;
            }

            Tower tower = m_AIController.unit as Tower;

            if(tower != null)
            {
                m_Turret = tower.turret;

                if (m_Turret != null)
                {
                    // Starts from the turret's actual rotation so LateUpdate does not snap it to a
                    // default.
                    m_TurretRotation = m_Turret.rotation;
                }
                // An override event makes HandleTurretRotationOverride re-read the turret.
                tower.OnTurretRotationOverride -= HandleTurretRotationOverride;
                tower.OnTurretRotationOverride += HandleTurretRotationOverride;
            }
            
        }

        public override void OnUpdate ()
        {
            base.OnUpdate ();

            if (m_AttackTimer >= 0)
            {
                // Efficiency scales the countdown: at 0.5 a 1-second timer takes 2 seconds. It
                // stops once negative, so it rests just below zero.
                m_AttackTimer -= Time.deltaTime * m_FriendlyUnitData.currentEfficiency;
            }
        }

        public override void OnExit ()
        {
            base.OnExit ();

            // The unsubscriptions below run only if the controller and unit still exist.
            if (m_AIController != null && m_AIController.unit != null)
            {
                m_AIController.unit.OnUnitEnterRange -= OnUnitEnterRange;
                m_AIController.unit.OnUnitExitRange -= OnUnitExitRange;

                m_FriendlyUnitData.OnUnitLevelUp -= OnLevelUp;
                m_FriendlyUnitData.OnEfficiencyChanged -= OnEfficiencyChanged;

                TowerTouchControl towerTouchControl = m_AIController.unit.GetComponent<TowerTouchControl> ();
                if (towerTouchControl != null)
                {
                    towerTouchControl.OnEnemyTargetSelected -= OnManualTargetSelected;
                    towerTouchControl.OnEnemyTargetDeselected -= OnManualTargetDeselected;
                }

                Tower tower = m_AIController.unit as Tower;
                if(tower != null)
                {
                    tower.OnTurretRotationOverride -= HandleTurretRotationOverride;
                }
            }
        }


        #region Fire

        /// <summary>
        /// Initializes the attack.
        /// </summary>
        /// <param name="in_Unit">The unit.</param>
        protected virtual void Attack (Unit in_Unit)
        {
            // The weapon starts at the spawn point, moved by a random offset inside a sphere of
            // spawnPositionDeviation radius when that is non-zero.
            Weapon weapon = UnitManager.Instance().CreateWeapon(m_WeaponData.weaponType);
            weapon.transform.position = m_ProjectileSpawnPoint.position;
            if (m_WeaponData.spawnPositionDeviation != 0)
            {
                weapon.transform.position += UnityEngine.Random.insideUnitSphere * m_WeaponData.spawnPositionDeviation;
            }

            Vector3 direction;
            if (in_Unit != null)
            {
                // A target that is not an EnemyMobileUnit is read as an EnemyBuilding; either way
                // the aim is the normalised vector to its weaponTarget.
                if (in_Unit as EnemyMobileUnit != null)
                {
                    direction = ((in_Unit as EnemyMobileUnit).weaponTarget - m_ProjectileSpawnPoint.position).normalized;
                }
                else
                {
                    direction = ((in_Unit as EnemyBuilding).weaponTarget - m_ProjectileSpawnPoint.position).normalized;
                }
            }
            else
            {
                // With no target the weapon flies straight along the spawn point's forward axis.
                direction = m_ProjectileSpawnPoint.forward;
            }
            weapon.Initialise (m_FriendlyUnitData, direction, in_Unit);
        }

        /// <summary>
        /// Plays the animator's attack animation. this method might delay the attack until the animation event.
        /// </summary>
        protected virtual void InitialiseAttack ()
        {
            // Without an animator the attack cannot wait for an event, so it fires immediately.
            if (m_AIController.animator == null)
            {
                Attack (m_CurrentTarget);
                return;
            }

            if (m_ContiniousShooting)
            {
                Attack (m_CurrentTarget);
                m_AIController.animator.SetTrigger ("Shoot");
                return;
            }

            // The shot is released by OnAnimatorReceiveEvent on the next animation event, which
            // then unsubscribes itself; remove-then-add stops repeated calls from stacking
            // handlers.
            m_AIController.animator.SetTrigger ("Shoot");
            m_AIController.animator.GetComponent<AnimationEventReceiver> ().OnAnimationEventReceived -= OnAnimatorReceiveEvent;
            m_AIController.animator.GetComponent<AnimationEventReceiver> ().OnAnimationEventReceived += OnAnimatorReceiveEvent;
        }

        #endregion


        #region Targeting

        public Unit manualTarget
        {
            get
            {
                return m_ManualTarget;
            }
            set
            {
                // Only assignments through this setter subscribe to the target's destroy event;
                // the handlers below write the field directly.
                m_ManualTarget = value;

                if (m_ManualTarget != null)
                {
                    m_ManualTarget.OnUnitDestroyed -= OnManualTargetDestroyed;
                    m_ManualTarget.OnUnitDestroyed += OnManualTargetDestroyed;
                }
            }
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <returns>The target.</returns>
        protected virtual Unit GetTarget ()
        {
            if (m_ManualTarget != null)
            {
                return m_ManualTarget;
            }


            // Without a manual target, the heap picks from the units currently in range.
            return m_TargetingPriorityHeap.GetHighestUnitInList (m_AIController.unit.GetUnitsInRange ());
        }

        /// <summary>
        /// Turns to target.
        /// </summary>
        /// <returns>The to target.</returns>
        /// <param name="in_Target">In target.</param>
        protected virtual float TurnToTarget (Unit in_Target)
        {
            return TurnToTarget (in_Target.transform.position);
        }

        /// <summary>
        /// Turns to target.
        /// </summary>
        /// <returns>The to target.</returns>
        /// <param name="in_Position">In position.</param>
        protected virtual float TurnToTarget (Vector3 in_Position)
        {
            // Height is dropped from both points so the turret only yaws; a target above the tower
            // still gives a level direction.
            Vector3 targetPosition = in_Position;
            Vector3 ownPosition = m_AIController.unit.transform.position;
            Vector3 diff = (targetPosition - ownPosition).normalized;
            targetPosition.y = 0;
            ownPosition.y = 0;
            Vector3 directionVector = (targetPosition - ownPosition).normalized;

            Quaternion targetRotation = Quaternion.LookRotation (directionVector, Vector3.up);

            if (m_Turret != null)
            {
                // Interpolates from the turret's actual rotation, not the stored one, so each
                // frame closes a fraction of the remaining gap.
                m_TurretRotation = Quaternion.Lerp (m_Turret.rotation, targetRotation, m_RotationSmoothing * Time.deltaTime);
            }

            // Degrees still left between the turret and the wanted rotation; 0 when there is no
            // turret, so "angle below 5" checks pass.
            return m_Turret != null ? Quaternion.Angle (m_Turret.rotation, targetRotation) : 0f;
        }

        /// <summary>
        /// Raises the manual target selected event.
        /// </summary>
        /// <param name="in_Target">In target.</param>
        protected void OnManualTargetSelected (EnemyMobileUnit in_Target)
        {
            try
            {
                m_ManualTarget = in_Target;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        /// <summary>
        /// Raises the manual target deselected event.
        /// </summary>
        protected void OnManualTargetDeselected ()
        {
            try
            {
                m_ManualTarget = null;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        /// <summary>
        /// Raises the unit destroyed event.
        /// </summary>
        /// <param name="in_Unit">In unit.</param>
        protected void OnManualTargetDestroyed (Unit in_Unit)
        {
            try
            {
                m_ManualTarget = null;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        /// <summary>
        /// Raises the unit enter range event.
        /// </summary>
        /// <param name="in_Unit">In unit.</param>
        protected virtual void OnUnitEnterRange (MobileUnit in_Unit)
        {
            try
            {
                // Each unit entering range is watched for destruction so it can be removed from
                // the heap.
                in_Unit.OnUnitDestroyed += OnUnitDestroyed;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        /// <summary>
        /// Raises the unit exit range event.
        /// </summary>
        /// <param name="in_Unit">In unit.</param>
        protected virtual void OnUnitExitRange (MobileUnit in_Unit)
        {
            try
            {
                // The destroy subscription is dropped when the unit leaves range, and a manual
                // target that leaves range is cleared.
                in_Unit.OnUnitDestroyed -= OnUnitDestroyed;

                if (m_ManualTarget != null && in_Unit == m_ManualTarget)
                {
                    m_ManualTarget = null;
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        /// <summary>
        /// Raises the unit destroyed event.
        /// </summary>
        /// <param name="in_Unit">In unit.</param>
        protected void OnUnitDestroyed (Unit in_Unit)
        {
            try
            {
                in_Unit.OnUnitDestroyed -= OnUnitDestroyed;
                // A destroyed unit is removed from the heap and stops being a manual target.
                m_TargetingPriorityHeap.Remove (in_Unit);
                if (m_ManualTarget != null && in_Unit == m_ManualTarget)
                {
                    m_ManualTarget = null;
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }
        #endregion


        #region Events
        private void HandleTurretRotationOverride()
        {
            Tower tower = m_AIController.unit as Tower;
            if (tower != null)
            {
                // Re-reads the turret when the tower reports a rotation override, and restarts
                // smoothing from its current rotation.
                m_Turret = tower.turret;

                if (m_Turret != null)
                {
                    m_TurretRotation = m_Turret.rotation;
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses to react to a level-up.
        /// </summary>
        protected virtual void OnLevelUp (FriendlyUnitData in_UnitData, int in_NewLevel)
        {
            try
            {
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        protected virtual void OnAnimatorReceiveEvent (string in_Value)
        {
            try
            {
                // With no current target the event is ignored and the subscription kept, so the
                // next event tries again.
                if (m_CurrentTarget == null)
                {
                    return;
                }

                Attack (m_CurrentTarget);
                m_AIController.animator.GetComponent<AnimationEventReceiver> ().OnAnimationEventReceived -= OnAnimatorReceiveEvent;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        protected virtual void OnEfficiencyChanged (float in_CurrentEfficiency)
        {
            try
            {
                // Animator speed follows efficiency: 0.5 plays animations at half speed.
                m_AIController.animator.speed = in_CurrentEfficiency;
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        #endregion
    }
}
