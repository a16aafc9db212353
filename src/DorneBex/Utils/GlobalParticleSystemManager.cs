/*
 * Scene object that holds the shared GlobalParticleSystems and hands them out by type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.Utils
{
    /// <summary>
    /// Keeps one scene-wide instance that maps each GlobalParticleType to the GlobalParticleSystem
    /// listed for it, and callers reach it through the static GetSystem. The instance is set in
    /// Awake, or found in the scene if GetSystem runs first. OnDestroy clears it so a later manager
    /// can take over.
    /// </summary>
    public class GlobalParticleSystemManager : MonoBehaviour
    {
        [SerializeField]
        private GlobalParticleSystem[] m_Systems;

        private Dictionary<GlobalParticleSystem.GlobalParticleType, GlobalParticleSystem> m_SystemsByType
            = new Dictionary<GlobalParticleSystem.GlobalParticleType, GlobalParticleSystem>();

        private static GlobalParticleSystemManager g_Instance = null;

        private static GlobalParticleSystemManager Instance()
        {
            if (g_Instance == null)
            {
                // Covers calls made before this manager's Awake has run; Awake then maps the
                // systems again.
                g_Instance = FindObjectOfType<GlobalParticleSystemManager>();
                if (g_Instance != null)
                    g_Instance.MapSystems();
            }

            return g_Instance;
        }

        private void Awake()
        {
            if (g_Instance == null || g_Instance == this)
            {
                g_Instance = this;
                MapSystems();
            }
            else
            {
                // The extra manager stays alive but is never mapped, and GetSystem keeps using the
                // first one.
                Debug.LogError("GlobalParticleSystemManager already exists.");
            }
        }

        private void OnDestroy()
        {
            if (g_Instance == this)
                g_Instance = null;
        }

        public static GlobalParticleSystem GetSystem(GlobalParticleSystem.GlobalParticleType in_Type)
        {
            // Indexes directly, so a type with no entry in m_Systems throws KeyNotFoundException
            // instead of returning null.
            return Instance().m_SystemsByType[in_Type];
        }

        private void MapSystems()
        {
            m_SystemsByType.Clear();
            for (int iIndex = 0; iIndex < m_Systems.Length; ++iIndex)
            {
                // Later entries win: with two BloodOne systems, the one at the higher index is
                // returned.
                m_SystemsByType[m_Systems[iIndex].type] = m_Systems[iIndex];
            }
        }
    }
}
