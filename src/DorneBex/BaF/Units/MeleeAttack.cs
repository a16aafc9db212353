/*
 * Runs a pooled weapon object that flies in a straight line, damages enemies it touches, and
 * despawns after enough hits or once it passes its range. OnTriggerEnter applies area or
 * single-target damage, counts the hit and shrinks later damage by a per-hit factor. On the last
 * allowed hit it spawns an explosion and despawns. ApplyDamage walks the weapon's effect list:
 * instant health and armor changes are applied directly, and any other kind goes to
 * ApplyDebuffEffects once. Initialise resets the hit state and reads the maximum hits and the
 * per-hit reduction from custom attributes.
 */
namespace DorneBex.BaF.Units
{
    using DorneBex.BaF.Audio;
    using DorneBex.BaF.Config;
    using DorneBex.Utils.ObjectPooling;
    using UnityEngine;

    public class MeleeAttack : Weapon
    {
        #region Attributes

        [SerializeField]    protected Transform m_ExplosionEffectPrefab;
        [SerializeField]    protected float m_SpawnPositionDeviation = 0f;

        /// <summary>
        /// Distance from m_StartPosition beyond which UpdateMovement despawns the object.
        /// </summary>
        [SerializeField]    protected float m_Range = 10f;

        protected int m_CurrentHits = 0;
        /// <summary>
        /// Set only when MaxConsecutiveHits exists; otherwise it keeps 1 or the value from this
        /// instance's previous use.
        /// </summary>
        protected int m_MaxHits = 1;
        /// <summary>
        /// Set on the last allowed hit so that further trigger events during the same use do
        /// nothing.
        /// </summary>
        protected bool m_Hit;
        protected float m_CurrentDistance;

        protected float m_DamageReducePerHitFactor = 1.0f;
        /// <summary>
        /// Multiplies health damage; it starts at 1 and is multiplied by m_DamageReducePerHitFactor
        /// after every hit, so a factor of 0.5 gives 100%, 50%, then 25%.
        /// </summary>
        protected float m_CurrenDamageReducePerHitFactor = 1.0f;

        #endregion

        #region Unity callbacks

        private void OnTriggerEnter(Collider in_Collider)
        {
            // The cast yields null for unit data that is not an enemy's, and such colliders are
            // ignored.
            EnemyUnitData l_EnemyUnitData = in_Collider.gameObject.GetComponent<UnitData>() as EnemyUnitData;

            if (l_EnemyUnitData != null && !m_Hit)
            {
                if (this.m_AreaOfEffect > 0)
                {
                    // Area damage is centred on this object and may include the touched enemy,
                    // which then also receives the distance falloff.
                    ApplyAreaDamage();
                }
                else
                {
                    this.ApplyDamage(l_EnemyUnitData);
                }
                m_CurrentHits += 1;
                m_CurrenDamageReducePerHitFactor *= m_DamageReducePerHitFactor;
                if (m_CurrentHits >= m_MaxHits)
                {
					m_Hit = true;
					ObjectPool.Spawn (m_ExplosionEffectPrefab.gameObject, null, transform.position, Quaternion.identity);
					ObjectPool.Despawn (this.gameObject);
				}

				// The sound plays on every hit, including the last one after despawn was
				// requested.
				AudioManager.PlaySound (m_WeaponAttributeContainer.hitSound, false, 1.0f);
            }
        }

        void Update()
        {
            this.UpdateMovement();
        }

        #endregion

        #region Private methods

        protected void ApplyAreaDamage()
        {
            // Limits the sphere query to colliders on the EnemyUnit layer.
            int mask = 1 << LayerMask.NameToLayer("EnemyUnit");

            Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, m_AreaOfEffect, mask);
            for (int i = 0; i < hitColliders.Length; i++)
            {
                MobileUnit l_EnemyUnit = hitColliders[i].gameObject.GetComponent<MobileUnit>();

                if( l_EnemyUnit != null)
                {
                    this.ApplyDamage(l_EnemyUnit.unitData as EnemyUnitData);
                }
            }
        }

        protected void ApplyDamage(EnemyUnitData in_EnemyUnitData)
        {
            if (in_EnemyUnitData != null)
            {
                bool l_CreateDebuff = false;

                for (int i = 0; i < m_WeaponAttributeContainer.effects.Count; i++)
                {
                    switch (m_WeaponAttributeContainer.effects[i])
                    {
                        case DebuffEffect.EffectType.InstantHealthReduction:
                            // Negated so ChangeHealthPoints lowers health. Example: initial damage
                            // 40, factor 1, and a second hit with reduction 0.5 give -20.
                            float damage =  -this.m_InitialDamage * GameParams.unitDB.GetDamageFactor(this.m_WeaponType, in_EnemyUnitData.unitType) * m_CurrenDamageReducePerHitFactor;

                            if(m_AreaOfEffect > 0)
                            {
                                // Linear falloff, full at the centre and zero at the edge: radius
                                // 4 at distance 1 gives (4-1)/4 = 0.75 of the damage.
                                damage *= Mathf.Clamp01((m_AreaOfEffect - Vector3.Distance( in_EnemyUnitData.transform.position, this.transform.position))/ m_AreaOfEffect);
                            }

                            in_EnemyUnitData.ChangeHealthPoints(damage);
                            break;

                        case DebuffEffect.EffectType.InstantArmorReduction:
                            // Armor damage gets neither the per-hit reduction nor the distance
                            // falloff.
                            in_EnemyUnitData.ChangeArmorPoints(-this.m_InitialArmorDamage * GameParams.unitDB.GetDamageFactor(this.m_WeaponType, in_EnemyUnitData.unitType));
                            break;

                        default:
                            // Create an effect only one time even with double damage type.
                            if (!l_CreateDebuff)
                            {
                                this.ApplyDebuffEffects(in_EnemyUnitData);
                                l_CreateDebuff = true;
                            }
                            break;
                    }
                }
            }
        }

        protected virtual void UpdateMovement()
        {
            // Moves at constant speed along m_Direction, with no steering toward a target.
            this.transform.position = this.transform.position + m_Direction * (m_MovementSpeed * Time.deltaTime);
            m_CurrentDistance = Vector3.Distance(transform.position, m_StartPosition);

            if (m_CurrentDistance > m_Range)
            {
                ObjectPool.Despawn(this.gameObject);
            }
        }

        #endregion

        #region Public methods

        public override void Initialise(FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            base.Initialise(in_UnitData, in_Direction, in_Target);

            this.m_Hit = false;
            this.m_CurrentHits = 0;

            m_CurrenDamageReducePerHitFactor = 1.0f;
            // Reset before the attributes are read, so a missing reduction attribute means no
            // reduction.
            m_DamageReducePerHitFactor = 1.0f;


            CustomAttribute maxHits = this.m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.MaxConsecutiveHits);
            if (maxHits != null)
            {
                CustomAttribute damageReducePerHitFactor = this.m_WeaponAttributeContainer.GetCustomAttribute(CustomAttribute.AttributeType.PerHitDamageReduceFactor);
                if(damageReducePerHitFactor != null)
                {
                    m_DamageReducePerHitFactor = damageReducePerHitFactor.floatValue;
                }
                // The cast truncates, so 2.9 gives 2 hits.
                m_MaxHits = (int)maxHits.floatValue;
            }
        }

        #endregion
    }
}
