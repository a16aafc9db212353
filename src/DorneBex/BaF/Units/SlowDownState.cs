/*
 * Drives a support tower that throws pooled wax particles at hex path tiles within its influence
 * range. On entry it collects the candidate tiles, hooks the animator's event receiver, shows the
 * flame bone at half scale and fires one particle at every candidate tile at once. Each update it
 * switches the animator between "Shoot" and "Idle" depending on whether units are in range, and
 * turns the turret toward the next chosen tile. A "Fire" animation event starts a coroutine that
 * launches one particle and, a second later, picks the next tile. While the tower still sits at
 * (0,0) coordinates, targeting is retried each update once the tower is mounted; exit hides the
 * flame, shortens live particles and stops coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.BaF.Hex;
using DorneBex.Utils;
using DorneBex.Utils.ObjectPooling;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DorneBex.BaF.Units
{
    public class SlowDownState : SupportTowerBaseState
    {
        /// <summary>
        /// Read-only view of the inherited active flag.
        /// </summary>
        public bool isActivated { get { return m_IsActive; } }

        [SerializeField] private SlowDownTowerWaxParticle m_Prefab;
        [SerializeField] private Transform m_FlameBone;
        [SerializeField] private ParticleSystem m_ParticleSystem;
        /// <summary>
        /// Seconds of accumulated update time per wax shot; Fire subtracts this from
        /// m_CurrentWaxTime.
        /// </summary>
        [SerializeField] private float m_WaxInterval = 1.0f;
        /// <summary>
        /// Half-width of the random XZ offset added to each particle's target, so 0.33 scatters
        /// hits across a 0.66-wide square around the aim point.
        /// </summary>
        [SerializeField] private float m_PositionVariance = 0.33f;

        private float m_CurrentWaxTime;

        /// <summary>
        /// Path tiles within range of the tower, filled by InitPossibleTargets; only meaningful
        /// while m_TargetsInitialised is true.
        /// </summary>
        private List<HexTile> m_PossibleTargets;
        private bool m_TargetsInitialised = false;
        /// <summary>
        /// Point the turret turns toward each update and the next Fire aims at; Fire replaces it
        /// with a range-clamped tile position.
        /// </summary>
        private Vector3 m_NextTargetPosition;

        private AnimationEventReceiver m_Receiver;

        private float m_FlameScale;

        public override void OnEnter ()
        {
            base.OnEnter ();

            InitPossibleTargets ();

            if(m_Receiver == null)
            {
                // Looked up once from the animator's object and cached for later entries.
                m_Receiver = m_AIController.animator.GetComponent<AnimationEventReceiver> ();
            }

            // Removing before adding leaves exactly one subscription even if OnEnter runs twice
            // without OnExit.
            m_Receiver.OnAnimationEventReceived -= HandleAnimationEventReceived;
            m_Receiver.OnAnimationEventReceived += HandleAnimationEventReceived;

            // Half scale marks the active flame; OnExit sets it back to zero.
            m_FlameScale = 0.5f;
            m_FlameBone.localScale = Vector3.one * m_FlameScale;

            // Opening volley of one particle per candidate tile; does nothing if
            // InitPossibleTargets found no tiles.
            WaxAllTargets ();
        }

        public override void OnUpdate ()
        {
            base.OnUpdate ();

            if (m_TargetsInitialised)
            {
                if(m_AIController != null)
                {
                    if (m_AIController.unit.AreUnitsInRange ())
                    {
                        m_AIController.animator.SetTrigger("Shoot");
                    }
                    else
                    {
                        m_AIController.animator.SetTrigger("Idle");
                    }
                }
                TurnToTarget (m_NextTargetPosition);
                // Accumulated time is reduced by m_WaxInterval each time Fire runs.
                m_CurrentWaxTime += Time.deltaTime;

                if (m_CurrentWaxTime >= m_WaxInterval)
                {
                }
            }
            else if ((m_AIController.unit as Tower).isMounted)
            {
                // Retried every frame until the tower is mounted and InitPossibleTargets finds
                // tiles.
                InitPossibleTargets ();
            }
        }

        public override void OnExit ()
        {
            base.OnExit ();

            if (m_AIController != null)
            {
                m_AIController.animator.ResetTrigger("Shoot");
                m_AIController.animator.SetTrigger("Idle");
            }

            if(m_Receiver != null)
            {
                m_Receiver.OnAnimationEventReceived -= HandleAnimationEventReceived;
            }

            m_FlameScale = 0.0f;
            m_FlameBone.localScale = Vector3.one * m_FlameScale;
            // Shortens the particles already in flight instead of clearing them, so the wax fades
            // out.
            TurnOffParticles ();
            // Cancels any Fire coroutine still in its one-second wait, so no retargeting happens
            // after exit.
            StopAllCoroutines ();
        }

        private void InitPossibleTargets ()
        {
            // Cleared first so that every early return below leaves the state uninitialised.
            m_TargetsInitialised = false;

            // don't do anything if the tower is still dummy-coords
            if (m_AIController.unit.coords == new AxialCoords (0, 0))
                return;

            // Range is truncated to whole tiles, e.g. a rangeOfInfluence of 2.7 searches 2 tiles
            // out.
            m_PossibleTargets = PathUtils.GetPathTilesInRange (m_AIController.unit.coords, (int)m_UnitAttributes.rangeOfInfluence);

            if (m_PossibleTargets.Count == 0)
                return;

            // The int overload of Random.Range excludes the upper bound, so the index is always
            // valid for a non-empty list.
            m_NextTargetPosition = m_PossibleTargets[Random.Range (0, m_PossibleTargets.Count)].transform.position;
            m_TargetsInitialised = true;
        }

        private IEnumerator Fire ()
        {
            if (!m_TargetsInitialised)
            {
                yield break;
            }

            // Subtracting rather than zeroing keeps the overshoot: interval 1 and accumulated 1.3
            // leaves 0.3.
            m_CurrentWaxTime -= m_WaxInterval;
            var p = ObjectPool.Spawn (m_Prefab, null);
            Vector3 targetPosition = m_NextTargetPosition + new Vector3 (Random.Range (-m_PositionVariance, m_PositionVariance), 0, Random.Range (-m_PositionVariance, m_PositionVariance));
            p.Init (m_ProjectileSpawnPoint.position, targetPosition, m_ParticleSystem, this);

            // The next tile is chosen only after this second, so the turret keeps facing the tile
            // just shot at.
            yield return new WaitForSeconds(1f);

            if (m_PossibleTargets != null && m_PossibleTargets.Count > 0)
            {
                HexTile target = m_PossibleTargets[Random.Range (0, m_PossibleTargets.Count)];

                if (target != null)
                {
                    m_NextTargetPosition = target.transform.position;

                    // The tower's height is zeroed so distance and direction are measured from its
                    // ground point.
                    Vector3 ownPosition = transform.position;
                    ownPosition.y = 0;
                    Vector3 direction = m_NextTargetPosition - ownPosition;

                    // Clamps the aim point to the influence range: a tile 5 units away with range
                    // 3 ends up 3 units from the tower along the same direction.
                    float magnitude = Mathf.Min (m_UnitAttributes.rangeOfInfluence, direction.magnitude);
                    direction.Normalize ();

                    m_NextTargetPosition = ownPosition + direction * magnitude;
                }
                else
                {
                    Debug.LogError ("Target invalid");
                }
            }
            else
            {
                Debug.LogError ("Possible Target List empty!");
            }
        }

        private void WaxAllTargets ()
        {
            if (!m_TargetsInitialised)
                return;

            // One particle per tile, with no cap on the number spawned.
            foreach (var target in m_PossibleTargets)
            {
                var p = ObjectPool.Spawn (m_Prefab, null);
                Vector3 targetPosition = target.transform.position + new Vector3 (Random.Range (-m_PositionVariance, m_PositionVariance), 0, Random.Range (-m_PositionVariance, m_PositionVariance));
                p.Init (m_ProjectileSpawnPoint.position, targetPosition, m_ParticleSystem, this);
            }
        }

        private void TurnOffParticles ()
        {
            // The buffer is sized to the system's maximum so GetParticles can return every live
            // particle.
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[m_ParticleSystem.maxParticles];
            int count = m_ParticleSystem.GetParticles (particles);

            for (int i = 0; i < count; ++i)
            {
                // Rescales each particle to a 1-second life while keeping the remaining fraction:
                // a 4-second particle with 3 seconds left ends with 0.75 seconds left.
                float percentage = particles[i].lifetime / particles[i].startLifetime;
                particles[i].startLifetime = 1;
                particles[i].lifetime = percentage;
            }

            // Only the count particles that were read are written back.
            m_ParticleSystem.SetParticles (particles, count);
        }

        protected override void OnLevelUp (FriendlyUnitData in_UnitData, int in_NewLevel)
        {
            try
            {
                base.OnLevelUp (in_UnitData, in_NewLevel);
                // A level-up can change rangeOfInfluence, so the tile list is rebuilt; the opening
                // volley is not repeated here.
                InitPossibleTargets ();
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException (e);
            }
        }

        private void HandleAnimationEventReceived (string in_Name)
        {
            // Only the "Fire" animation event triggers a shot; other event names are ignored.
            if (in_Name == "Fire")
            {
                if(!m_TargetsInitialised)
                {
                    // If targeting had failed so far, it is tried again and on success the full
                    // volley fires before the single shot.
                    InitPossibleTargets();
                    WaxAllTargets();
                }
                StartCoroutine (Fire ());
            }
        }
    }
}
