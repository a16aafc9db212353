/*
 * Moves a pooled projectile from the firing unit toward the position its target had at launch,
 * lifting it above that straight line by an animation curve scaled by m_CurveHeight. On arrival it
 * applies area damage if it has an area of effect, spawns an explosion at ground level and returns
 * itself to the pool. Initialise records the start, end, direction and total distance, and
 * UpdateMovement advances along them. OnEnabled zeroes the distance, so a reused instance does not
 * move until Initialise gives it a target.
 */
namespace DorneBex.BaF.Units
{
    using DorneBex.Utils.ObjectPooling;
    using UnityEngine;

    public class BallisticProjectile : Projectile
    {
        #region Attributes

        [SerializeField]    protected float m_CurveHeight = 2f;
        [SerializeField]    protected AnimationCurve m_BallisticCurve;

        protected Vector3 m_EndPosition;
        protected Vector3 m_PositionOnDirectPath;
        protected Vector3 m_PreviousPosition;
        protected float m_TotalDistance;

        #endregion

        #region Events

        protected override void OnEnabled()
        {
            base.OnEnabled();

            m_TotalDistance = 0f;
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();
        }

        #endregion

        #region Protected methods

        protected override void UpdateMovement()
        {
            if (m_TotalDistance > 0f)
            {
                // Only the point on the straight line moves at m_MovementSpeed; the drawn position
                // is rebuilt from it every frame, so the arc height never affects the travel.
                m_PositionOnDirectPath = m_PositionOnDirectPath + (m_Direction * m_MovementSpeed * Time.deltaTime);

                float currentDistance = (m_PositionOnDirectPath - m_StartPosition).magnitude;
                // Example: with a total distance of 10, having moved 4 gives a ratio of 0.4; the
                // curve is sampled at 0.4 and that sample times m_CurveHeight (2 by default) is
                // the lift.
                float completionRatio = currentDistance / this.m_TotalDistance;

                float currentHeight = this.m_BallisticCurve.Evaluate(completionRatio) * this.m_CurveHeight;
                m_PreviousPosition = transform.position;

                transform.position = m_PositionOnDirectPath + (Vector3.up * currentHeight);

                transform.forward = (m_PreviousPosition - transform.position).normalized;

                // The ratio only exceeds 1 after the projectile passes the stored end point, so
                // impact comes one frame past it, and a target that has moved since launch is not
                // followed.
                if (completionRatio > 1)
                {
                    if(m_AreaOfEffect > 0)
                    {
                        ApplyAreaDamage();
                    }

                    // The explosion is placed at y = 0 under the projectile, not at its arced
                    // height.
                    Vector3 explosionPosition = new Vector3(this.transform.position.x, 0.0f, this.transform.position.z);

                    ObjectPool.Spawn(m_ExplosionEffectPrefab.gameObject, null, explosionPosition, Quaternion.identity);
                    ObjectPool.Despawn(this.gameObject);
                }
            }
        }

        #endregion

        #region Public methods

        public override void Initialise(FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            base.Initialise(in_UnitData, in_Direction, in_Target);

            // With no target nothing is recorded and m_TotalDistance stays 0 from OnEnabled, so
            // UpdateMovement does nothing; a target at the start point also gives 0 and the same
            // result.
            if (in_Target != null)
            {
                m_StartPosition = in_UnitData.transform.position;
                m_EndPosition = in_Target.transform.position;
                m_PositionOnDirectPath = m_StartPosition;

                m_Direction = (m_EndPosition - m_StartPosition).normalized;
                m_TotalDistance = (m_EndPosition - m_StartPosition).magnitude;
            }
        }

        #endregion
    }
}
