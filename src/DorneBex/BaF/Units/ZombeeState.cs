/*
 * Attacker state for an infested enemy that swaps between a cloaked and an infested mesh according
 * to the unit data's cloak flag. Entering starts out cloaked. Each update compares the flag with
 * the mesh currently shown and, on a change, starts a coroutine that bursts particles and swaps
 * the mesh after a short delay. The flag is then set back to true at the end of every update.
 */
using DorneBex.BaF.Hex;
using DorneBex.BaF.UI;
using DorneBex.Utils.ObjectPooling;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace DorneBex.BaF.Units {
    public class ZombeeState : AttackerState {


        [SerializeField]
        private Mesh m_InfestedMesh;
        [SerializeField]
        private Mesh m_CloakedMesh;
        [SerializeField]
        private SkinnedMeshRenderer m_Renderer;

        private ParticleSystem m_ParticleSystem;

        private bool m_IsCloakedMesh;

        public ZombeeState() : base() {
        }

        // override

        public override void OnEnter() {
            // The mesh is set immediately on entry, and the coroutine started below repeats the
            // swap after its particle burst.
            base.OnEnter();

            m_IsCloakedMesh = true;
            m_Renderer.sharedMesh = m_CloakedMesh;
            // The cloaked mesh is rotated -90 degrees about X, and the infested mesh uses no
            // rotation.
            m_Renderer.transform.localRotation = Quaternion.Euler ( -90,0,0 );

            // The particle system is taken from this state's own game object and is used by both
            // swap coroutines.
            m_ParticleSystem = GetComponent<ParticleSystem>();

            (m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked = true;
            StartCoroutine ( SetCloakedMesh () );
        }

        public override void OnUpdate() {
            base.OnUpdate ();

            if ( (m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked && ! m_IsCloakedMesh ) {
                // The flag records the target mesh at once, before the delayed swap, so no second
                // coroutine is started during the delay.
                m_IsCloakedMesh = true;
                StartCoroutine ( SetCloakedMesh () );
            } else if ( ! (m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked && m_IsCloakedMesh ) {
                m_IsCloakedMesh = false;
                StartCoroutine ( SetUncloakedMesh () );
            }
            (m_AIController.unitData as EnemyUnitData).isCurrentlyCloaked = true;
        }

        public override void OnExit() {
            base.OnExit();
        }

        // private

        private IEnumerator SetCloakedMesh () {
            // The swap waits a tenth of the particles' start lifetime; with a lifetime of 2
            // seconds, the mesh changes after 0.2 seconds.
            m_ParticleSystem.Emit (50);
            yield return new WaitForSeconds ( m_ParticleSystem.startLifetime / 10 );
            m_Renderer.sharedMesh = m_CloakedMesh;
            m_Renderer.transform.localRotation = Quaternion.Euler ( -90,0,0 );
        }

        private IEnumerator SetUncloakedMesh () {
            m_ParticleSystem.Emit(50);
            yield return new WaitForSeconds(m_ParticleSystem.startLifetime / 10);
            m_Renderer.sharedMesh = m_InfestedMesh;
            // The infested mesh returns to the identity rotation, undoing the cloaked mesh's -90
            // degree X rotation.
            m_Renderer.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

    }
}
