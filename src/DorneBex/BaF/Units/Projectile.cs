/*
 * A projectile that flies in a straight line and damages enemies it touches, either directly or in
 * an area around the impact. When the weapon has a MaxConsecutiveHits attribute, it passes through
 * several enemies, with damage scaled down after each hit. It returns to the pool on its last hit,
 * or once it travels past its range. Initialise resets the hit state so a pooled instance can be
 * reused.
 */
using UnityEngine;
using DorneBex.BaF.Config;
using DorneBex.BaF.SFX;
using DorneBex.Utils.ObjectPooling;
using DorneBex.BaF.Audio;

namespace DorneBex.BaF.Units
{

    public class Projectile : Weapon
    {
        [SerializeField]
        protected Transform m_ExplosionEffectPrefab;
        [SerializeField]
        protected float m_SpawnPositionDeviation;
        [SerializeField]
        protected float m_Range = 10.0f;

        protected int m_CurrentHits;
        /// <summary>
        /// Set from MaxConsecutiveHits in Initialise when that attribute exists.
        /// </summary>
        protected int m_MaxHits = 1;
        protected bool m_Hit;
        protected float m_CurrentDistance;
        protected float m_DamageReducePerHitFactor = 1.0f;
        /// <summary>
        /// Running product of the per-hit factor, applied to health damage.
        /// </summary>
        protected float m_CurrenDamageReducePerHitFactor = 1.0f;

        void OnTriggerEnter(Collider in_Collider)
        {
            EnemyUnitData enemyUnitData = in_Collider.gameObject.GetComponent<UnitData>() as EnemyUnitData;

            // m_Hit blocks any further hits once the final one has been counted.
            if(enemyUnitData != null && m_Hit == false) {

                if(m_AreaOfEffect > 0.0f) {
                    ApplyAreaDamage();
                } else {
                    ApplyDamage(enemyUnitData);
                }

                // The factor is updated only after damage is dealt, so with a factor of 0.5, three
                // hits deal 1, 0.5 and 0.25 of full damage.
                m_CurrentHits++;
                m_CurrenDamageReducePerHitFactor *= m_DamageReducePerHitFactor;

                if(m_CurrentHits >= m_MaxHits) {
                    m_Hit = true;

                    ObjectPool.Spawn(m_ExplosionEffectPrefab.gameObject, null, transform.position, Quaternion.identity);
                    ObjectPool.Despawn(gameObject);
                }

                // The hit sound also plays on the hit that despawns the projectile.
                if(m_WeaponAttributeContainer.hitSound != SoundType.None) {
                    AudioManager.PlaySound(m_WeaponAttributeContainer.hitSound, in_Collider.transform.position);
                }

            }
        }

        void Update()
        {
            UpdateMovement();
        }

        /// <summary>
        /// Searches only the enemy unit layer. A mobile unit takes precedence over a building on
        /// the same collider, and ApplyDamage skips targets whose data is not enemy data.
        /// </summary>
        protected void ApplyAreaDamage()
        {
            int layerMask = 1 << LayerMask.NameToLayer("EnemyUnit");
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, m_AreaOfEffect, layerMask);

            for (int i = 0; i < hitColliders.Length; i++)
            {
                MobileUnit targetUnit = hitColliders[i].gameObject.GetComponent<MobileUnit>();
                EnemyBuilding targetBuilding = hitColliders[i].gameObject.GetComponent<EnemyBuilding>();
                
                if(targetUnit != null) {
                    ApplyDamage(targetUnit.unitData as EnemyUnitData);
                } else if(targetBuilding != null) {
                    ApplyDamage(targetBuilding.unitData as EnemyUnitData);
                }
            }
        }

        protected void ApplyDamage(EnemyUnitData in_EnemyUnitData)
        {
            if(in_EnemyUnitData != null) {
                bool debuffEffectsAdded = false;

                for (int j = 0; j < m_WeaponAttributeContainer.effects.Count; j++)
                {
                    switch(m_WeaponAttributeContainer.effects[j])
                    {
                        case DebuffEffect.EffectType.InstantHealthReduction:
                        float healthDamage = -m_InitialDamage*GameParams.unitDB.GetDamageFactor(m_WeaponType, in_EnemyUnitData.unitType)*m_CurrenDamageReducePerHitFactor;
                        
                        if(m_AreaOfEffect > 0.0f) { 
                            // Area falloff: with an area of 4, a target 1 away takes 0.75 of the
                            // damage and one at 4 or more takes none.
                            healthDamage *=Mathf.Clamp01((m_AreaOfEffect - Vector3.Distance(in_EnemyUnitData.transform.position, transform.position))/m_AreaOfEffect);
                        }

                        in_EnemyUnitData.ChangeHealthPoints(healthDamage);

                        break;

                        // Armor reduction uses neither the per-hit factor nor the area falloff.
                        case DebuffEffect.EffectType.InstantArmorReduction:
                        in_EnemyUnitData.ChangeArmorPoints(-m_InitialArmorDamage*GameParams.unitDB.GetDamageFactor(m_WeaponType, in_EnemyUnitData.unitType));
                        break;
                        
                        // ApplyDebuffEffects adds all the weapon's debuffs at once, so the flag
                        // limits it to one call per target.
                        default:
                        {
                            if(debuffEffectsAdded == false) {
                                ApplyDebuffEffects(in_EnemyUnitData);
                                debuffEffectsAdded = true;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Each frame the projectile moves by speed × deltaTime times the length of m_Direction. It
        /// despawns once it is farther than m_Range from its start point.
        /// </summary>
        protected virtual void UpdateMovement()
        {
            transform.position = transform.position + m_Direction*(m_MovementSpeed*Time.deltaTime);

            m_CurrentDistance = Vector3.Distance(transform.position, m_StartPosition);

            if(m_CurrentDistance > m_Range) {
                ObjectPool.Despawn(gameObject);
            }
        }

        public override void Initialise(FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            base.Initialise(in_UnitData, in_Direction, in_Target);
            
            m_Hit = false;
            m_CurrentHits = 0;
            m_CurrenDamageReducePerHitFactor = 1.0f;

            m_DamageReducePerHitFactor = 1.0f;

            // The per-hit damage factor is read only when a hit limit is also configured.
            CustomAttribute attribute = m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.MaxConsecutiveHits);

            if(attribute != null) {

                CustomAttribute attribute2 = m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.PerHitDamageReduceFactor);

                if(attribute2 != null) {
                    m_DamageReducePerHitFactor = attribute2.floatValue;
                }

                m_MaxHits = (int)attribute.floatValue;
            }

            if(GetComponent<ParticleSystem>() != null) {
                GetComponent<ParticleSystem>().Play();
            }
        }
    }

}
