/*
 * Scene object that holds the shared GlobalParticleSystems and hands them out by type. A type
 * that is not set up gets an inert system (logged once), so callers never receive null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.Utils
{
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
            GlobalParticleSystemManager manager = Instance();
            if (manager == null)
            {
                Debug.LogError("GlobalParticleSystemManager: none in the scene.");
                manager = new GameObject("GlobalParticleSystemManager").AddComponent<GlobalParticleSystemManager>();
            }

            GlobalParticleSystem system = null;
            if (!manager.m_SystemsByType.TryGetValue(in_Type, out system) || system == null)
            {
                Debug.LogError("GlobalParticleSystemManager: no system set up for " + in_Type);
                GameObject placeholder = new GameObject("GlobalParticleSystem_" + in_Type);
                placeholder.transform.SetParent(manager.transform);
                system = placeholder.AddComponent<GlobalParticleSystem>();
                manager.m_SystemsByType[in_Type] = system;
            }

            return system;
        }

        private void MapSystems()
        {
            m_SystemsByType.Clear();
            if (m_Systems == null)
                return;

            for (int iIndex = 0; iIndex < m_Systems.Length; ++iIndex)
            {
                GlobalParticleSystem system = m_Systems[iIndex];
                if (system == null)
                    continue;

                if (m_SystemsByType.ContainsKey(system.type))
                    Debug.LogError("GlobalParticleSystemManager: " + system.type + " is set up twice; the first one is used.");
                else
                    m_SystemsByType.Add(system.type, system);
            }
        }
    }
}
