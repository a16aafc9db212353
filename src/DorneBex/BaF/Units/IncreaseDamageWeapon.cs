/*
 * Keeps at most one enemy target. SetTarget removes on-off effects from the old target and applies
 * debuffs to the new one. Update drives the visual: it fires the On and Off animator triggers when
 * a target appears or is lost, moves the child renderer smoothly toward the target, and sends a
 * light point offset from the owning unit to the material's _Position. It then turns the object to
 * face from that light point toward the renderer. Start caches the renderer and its material
 * instance.
 */
using DorneBex.BaF.Config;
using DorneBex.Utils.ObjectPooling;
using System;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class IncreaseDamageWeapon : Weapon
    {
        #region Attributes
		[SerializeField]
		private Vector3 m_LightingOffset;

		private Vector4 position;
        private EnemyMobileUnit m_Target = null;

        private Renderer m_Renderer;
        private Material m_Material;

        /// <summary>
        /// Records whether the previous frame had a target, so the animator triggers fire only when
        /// that changes.
        /// </summary>
        private bool m_WasTargetBefore = false;
        #endregion

        #region Unity callbacks
        void Start()
        {
            m_Renderer = GetComponentInChildren<Renderer>();
            m_Material = m_Renderer.material;
        }

        void Update()
        {
            if(m_Target == null)
            {
                if(m_WasTargetBefore == true)
                {
                    GetComponent<Animator>().SetTrigger("Off");
                    // Resets the opposite trigger so a leftover one cannot play after this one.
                    GetComponent<Animator>().ResetTrigger("On");
                    m_WasTargetBefore = false;
                }
                return;
            }

            if (m_WasTargetBefore == false)
            {
                m_WasTargetBefore = true;
                // On gaining a target the renderer jumps straight to it, so the lerp below starts
                // there and not from an old position.
                m_Renderer.transform.position = m_Target.transform.position;
                GetComponent<Animator>().SetTrigger("On");
                GetComponent<Animator>().ResetTrigger("Off");
            }
            // With a factor of deltaTime times 5, a 0.02 s frame closes 10% of the gap: a renderer
            // 10 units away ends the frame 9 away.
            Vector3 newPosition = Vector3.Lerp(m_Renderer.transform.position, m_Target.transform.position, Time.deltaTime * 5);

			Vector3 newLightPosition = m_UnitData.transform.position + m_LightingOffset;
			m_Material.SetVector("_Position", new Vector4(newLightPosition.x, newLightPosition.y, newLightPosition.z, 1));

			transform.rotation = Quaternion.LookRotation(Vector3.Normalize(newPosition - newLightPosition));

            m_Renderer.transform.position = newPosition;
			
        }
        #endregion

        #region Protected methods
        #endregion

        #region Public methods
        public override void Initialise(FriendlyUnitData in_UnitData, Vector3 in_Direction, Unit in_Target = null)
        {
            base.Initialise(in_UnitData, in_Direction, in_Target);


        }
        public void SetTarget(EnemyMobileUnit in_Target)
        {
            // Passing the current target again does nothing, so debuffs are not reapplied; passing
            // null clears the target after removing its effects.
            if(m_Target != in_Target)
            {
                if(m_Target != null)
                {
                    // The as cast yields null when the unit data is not EnemyUnitData, and that
                    // null is passed on unchanged.
                    RemoveOnOffEffects(m_Target.unitData as EnemyUnitData);
                }

                m_Target = in_Target;

                if(m_Target != null)
                {
                    ApplyDebuffEffects(m_Target.unitData as EnemyUnitData);
                }
            }
        }
        #endregion
    }
}
