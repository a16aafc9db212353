/*
 * Launches a mine in an arc to a point near its target, where it waits on the ground and explodes
 * when a collider enters its trigger. Initialise resets flight state and reads how many explosions
 * the mine has. SetTargetCoords then fixes the landing point, start distance and start height that
 * Update uses to fly the mine. Each explosion damages nearby enemies through EnemyDamage and runs
 * the Explode coroutine, which counts explosions down. After the last one, DestroyMine clears
 * fires, raises OnMineExplode and returns the object to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using DorneBex.BaF.Config;
using DorneBex.Utils.ObjectPooling;
using DorneBex.Utils;
using DorneBex.BaF.Audio;
using DorneBex.BaF.SFX;
using System.Collections;

namespace DorneBex.BaF.Units
{

    public class Mine : Weapon
    {
        [SerializeField]
        protected Transform m_ExplosionEffectPrefab;
        [SerializeField]
        private Transform m_Renderer;
        [SerializeField]
        private AnimationCurve m_FlyCurve;
        [SerializeField]
        private bool m_TriggeredByCloakedUnits;

        private bool m_TargetReached;
        private float m_StartDistance;
        private Vector3 m_FlatStartPosition;
        private Vector3 m_TargetPosition;
        /// <summary>
        /// Starting height of the mine, added on top of the fly curve and faded to zero as the mine
        /// nears the target.
        /// </summary>
        private float m_HighDifferenz;
        private float m_TimeSinceShoot;
        /// <summary>
        /// Explosions left; at zero or below, triggers only spread fire debuffs, and only for
        /// MineFire mines.
        /// </summary>
        private int m_ExplosionCount;
        /// <summary>
        /// Fires spawned by Explode that are still burning; DestroyMine releases any left here
        /// because StopAllCoroutines skips their own cleanup.
        /// </summary>
        private List<GameObject> m_ActiveFires = new List<GameObject>();
        
        public event DelegateMineExplode OnMineExplode;
        public delegate void DelegateMineExplode(Mine in_Mine);

        void Update()
        {
            if(m_TargetReached) {
                return;
            }

            m_TimeSinceShoot += Time.deltaTime;

            // Lerp clamps its factor to 1, so with a speed of 0.5 the mine reaches the flat target
            // after 2 seconds and stays there.
            Vector3 newMinePosition = Vector3.Lerp(m_FlatStartPosition, m_TargetPosition, m_TimeSinceShoot*m_MovementSpeed);
            Vector3 flatNewMinePosition = newMinePosition;
            flatNewMinePosition.y = 0.0f;
            float distanceToTarget = Vector3.Distance(flatNewMinePosition, m_TargetPosition);
            // Progress runs from 0 at launch to 1 at the target: with a start distance of 8 and 2
            // left, it is |2 - 8| / 8 = 0.75.
            float normalizedDistanceValue = Mathf.Abs(distanceToTarget - m_StartDistance)/m_StartDistance;

            // A mine launched at height 3 with progress 0.75 sits at curve(0.75) + 0.25 × 3.
            newMinePosition.y = m_FlyCurve.Evaluate(normalizedDistanceValue) + (1.0f-(normalizedDistanceValue))*m_HighDifferenz;

            transform.position = newMinePosition;

            // This tolerance ends the flight; from then on Update returns at once and the mine
            // stays put.
            if(distanceToTarget <= 0.025f) {
                m_TargetReached = true;
            }
        }

        /// <summary>
        /// Once the explosions are used up, a MineFire mine's burning ground applies the weapon's
        /// debuffs. Before that, any entering collider damages the area and starts another
        /// explosion.
        /// </summary>
        void OnTriggerEnter(Collider in_Collider)
        {
            if(m_ExplosionCount <= 0) {
                if(m_WeaponType == UnitManager.WeaponType.MineFire) {
                    ApplyDebuffEffects(in_Collider.GetComponent<EnemyUnitData>());
                }
            } else {
                EnemyDamage();
                StartCoroutine(Explode());
            }
        }

        private void EnemyDamage()
        {
            // Searches the enemy unit layer, and also the cloaked layer when the mine is set to
            // react to cloaked units.
            int layerMask = 1 << LayerMask.NameToLayer("EnemyUnit");

            if(m_TriggeredByCloakedUnits) {
                layerMask |= 1 << (LayerMask.NameToLayer("EnemyUnitCloaked"));
            }

            Collider[] hitColliders = Physics.OverlapSphere(transform.position, m_AreaOfEffect, layerMask);

            for (int i = 0; i < hitColliders.Length; i++)
            {
                MobileUnit targetUnit = hitColliders[i].gameObject.GetComponent<MobileUnit>();
                
                if(targetUnit == null) {
                    continue;
                }
                
                EnemyUnitData targetData = targetUnit.GetComponent<UnitData>() as EnemyUnitData;
                bool debuffEffectsAdded = false;
                // Damage falls off linearly from the blast centre: with an area of 4, a unit 1
                // away takes 0.75 of the damage and one at 4 or more takes none.
                float damageReduceFactor = 1.0f-Mathf.Clamp01(Mathf.Abs(Vector3.Distance(targetUnit.transform.position, transform.position))/m_AreaOfEffect);

                for (int j = 0; j < m_WeaponAttributeContainer.effects.Count; j++)
                {
                    switch(m_WeaponAttributeContainer.effects[j])
                    {
                        case DebuffEffect.EffectType.InstantHealthReduction:
                        targetData.ChangeHealthPoints(-m_InitialDamage*damageReduceFactor*GameParams.unitDB.GetDamageFactor(m_WeaponType, targetData.unitType));
                        break;

                        case DebuffEffect.EffectType.InstantArmorReduction:
                        targetData.ChangeArmorPoints(-m_InitialArmorDamage*damageReduceFactor*GameParams.unitDB.GetDamageFactor(m_WeaponType, targetData.unitType));
                        break;
                        
                        // ApplyDebuffEffects adds all the weapon's debuffs at once, so the flag
                        // limits it to one call per unit.
                        default:
                        {
                            if(debuffEffectsAdded == false) {
                                ApplyDebuffEffects(targetData);
                                debuffEffectsAdded = true;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Picks a landing point within 0.25 of the given position on x and z, flattened to the
        /// ground. It records the horizontal start distance and current height from
        /// transform.position, so the mine must already be at its launch spot.
        /// </summary>
        public void SetTargetCoords(Vector3 in_TargetPosition)
        {
            m_TargetPosition = in_TargetPosition;

            float dxDeviation = (Random.value - 0.5f)*0.5f;
            float dzDeviation = (Random.value - 0.5f)*0.5f;

            m_TargetPosition.z +=dzDeviation;
            m_TargetPosition.x +=dxDeviation;

            Vector3 flatPosition = transform.position;
            flatPosition.y = 0.0f;

            m_TargetPosition.y = 0.0f;

            m_StartDistance = Vector3.Distance(m_TargetPosition, flatPosition);
            m_HighDifferenz = transform.position.y;
        }

        public override void Initialise(FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            base.Initialise(in_UnitData, in_Direction, in_Target);

            m_Renderer.GetComponent<Renderer>().enabled = true;
            m_TargetReached = false;
            m_TimeSinceShoot = 0.0f;

            m_FlatStartPosition = transform.position;
            m_FlatStartPosition.y = 0.0f;

            // The count is the MineExplosionCount attribute, stored as a float and truncated.
            m_ExplosionCount = (int)m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.MineExplosionCount).floatValue;

            m_Renderer.GetComponent<ParticleSystem>().Clear();
            if(m_Renderer.GetComponent<ParticleSystem>().isPlaying) {
                m_Renderer.GetComponent<ParticleSystem>().Stop();
            }
        }

        /// <summary>
        /// Forces one final explosion: the count is set to 0 and Explode takes it below zero, so
        /// the mine hides and is destroyed after the wait.
        /// </summary>
        public void DoExplode()
        {
            EnemyDamage();
            m_ExplosionCount = 0;
            StartCoroutine(Explode());
        }

        /// <summary>
        /// Each run uses one explosion. With a count of 2, the first run keeps the mine visible,
        /// while the second hides it and destroys it after the wait.
        /// </summary>
        IEnumerator Explode()
        {
            --m_ExplosionCount;

            ObjectPool.Spawn(m_ExplosionEffectPrefab.gameObject, null, transform.position, Quaternion.identity);

            AudioManager.PlaySound(m_WeaponAttributeContainer.hitSound, transform.position);
            
            if(m_ExplosionCount <= 0) {
                m_Renderer.GetComponent<Renderer>().enabled = false;
            }

            // A MineFire mine leaves a fire that burns for the weapon's live time. Other mines
            // wait for the renderer's particle system duration.
            if(m_WeaponType == UnitManager.WeaponType.MineFire) {
                GameObject fire = FXManager.GetFXInstance(FXManager.FXTypes.Fire, transform.position, default(Quaternion));
                m_ActiveFires.Add(fire);

                yield return new WaitForSeconds(m_LiveTime);
                m_ActiveFires.Remove(fire);
                FXManager.DestroyFXInstance(fire);
            } else {
                yield return new WaitForSeconds(m_Renderer.GetComponent<ParticleSystem>().duration);
            }

            if(m_ExplosionCount <= 0) {
                DestroyMine();
            }
        }

        private void DestroyMine()
        {
            // Stops pending Explode runs before the mine returns to the pool.
            StopAllCoroutines();

            for (int i = 0; i < m_ActiveFires.Count; i++)
            {
                FXManager.DestroyFXInstance(m_ActiveFires[i]);
            }
            m_ActiveFires.Clear();

            if(OnMineExplode != null) {
                OnMineExplode(this);
            }

            ObjectPool.Despawn(gameObject);
        }

    } // End Mine

}
