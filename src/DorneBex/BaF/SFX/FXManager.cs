/*
 * Spawns the visual effect prefab configured for each FXTypes entry on the scene's manager.
 * Effects with a lifetime remove themselves; the others (heal, dig, fire and the debuff effects,
 * which callers parent to a unit and keep) live until DestroyFXInstance. Instances are created
 * with Instantiate and removed with Destroy, so a caller's reference to a removed effect reads as
 * null afterwards (EnemyMobileUnit keeps m_HealFX and relies on that).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorneBex.BaF.SFX
{
    public class FXManager : MonoBehaviour
    {
        public enum FXTypes
        {
            None = 0,
            BuildTower,
            LevelUp,
            DestroyTower,
            Dig,
            Heal,
            Fire,
        }

        [Serializable]
        public class FXConfig
        {
            public FXTypes type;
            public GameObject prefab;
            /// <summary>
            /// Seconds until the instance removes itself; 0 keeps it until DestroyFXInstance.
            /// </summary>
            public float lifetime;
        }

        [SerializeField]
        private FXConfig[] m_Effects;

        private Dictionary<FXTypes, FXConfig> m_EffectsByType = new Dictionary<FXTypes, FXConfig>();

        /// <summary>
        /// Roots of the spawned effects, so that DestroyFXInstance also removes the whole effect
        /// when a caller hands in a child (BeeWolfState passes its ParticleSystem's GameObject).
        /// </summary>
        private static HashSet<GameObject> g_LiveInstances = new HashSet<GameObject>();

        private static FXManager g_Instance = null;

        private static FXManager Instance()
        {
            if (g_Instance == null)
            {
                g_Instance = FindObjectOfType<FXManager>();
                if (g_Instance != null)
                    g_Instance.MapEffects();
            }

            return g_Instance;
        }

        private void Awake()
        {
            if (g_Instance == null || g_Instance == this)
            {
                g_Instance = this;
                MapEffects();
            }
            else
            {
                Debug.LogError("FXManager already exists.");
            }
        }

        private void OnDestroy()
        {
            if (g_Instance == this)
                g_Instance = null;
        }

        #region Static

        /// <summary>
        /// Returns a live, active instance of the effect for in_Type at in_Position. A default
        /// (all zero) rotation keeps the prefab's own rotation. None gives null.
        /// </summary>
        public static GameObject GetFXInstance(FXTypes in_Type, Vector3 in_Position, Quaternion in_Rotation = default(Quaternion))
        {
            if (in_Type == FXTypes.None)
                return null;

            g_LiveInstances.RemoveWhere(n => n == null);

            FXConfig config = Instance().m_EffectsByType[in_Type];

            Quaternion rotation = IsUnset(in_Rotation) ? config.prefab.transform.rotation : in_Rotation;
            GameObject instance = Instantiate(config.prefab, in_Position, rotation);
            instance.SetActive(true);

            if (config.lifetime > 0.0f)
                Destroy(instance, config.lifetime);

            g_LiveInstances.Add(instance);
            return instance;
        }

        /// <summary>
        /// Removes the effect in_Instance belongs to (the instance itself or its nearest spawned
        /// parent). Null is ignored.
        /// </summary>
        public static void DestroyFXInstance(GameObject in_Instance)
        {
            if (in_Instance == null)
                return;

            GameObject root = in_Instance;
            for (Transform current = in_Instance.transform; current != null; current = current.parent)
            {
                if (g_LiveInstances.Contains(current.gameObject))
                {
                    root = current.gameObject;
                    break;
                }
            }

            g_LiveInstances.Remove(root);
            Destroy(root);
        }

        #endregion

        #region Privates

        private void MapEffects()
        {
            m_EffectsByType.Clear();
            for (int iIndex = 0; iIndex < m_Effects.Length; ++iIndex)
            {
                m_EffectsByType[m_Effects[iIndex].type] = m_Effects[iIndex];
            }
        }

        private static bool IsUnset(Quaternion in_Rotation)
        {
            return in_Rotation.x == 0.0f && in_Rotation.y == 0.0f && in_Rotation.z == 0.0f && in_Rotation.w == 0.0f;
        }

        #endregion
    }
}
