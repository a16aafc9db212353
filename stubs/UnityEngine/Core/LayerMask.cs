// Stand-in for UnityEngine.LayerMask (Unity can't run here): the project's named layers and masks built from them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // The layers of the project's tag manager: Unity's built-in ones and the game's own.
        internal static readonly string[] g_Layers = new string[32];

        static LayerMask()
        {
            // The layer names are fixed here and not read from the project settings as in Unity.
            string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
                "Ground", "Building", "WorkerBee", "EnemyUnit", "EnemyUnitCloaked", "Hive", "Cage", "CameraGround",
                "DungBeetleBall", "Pickup", "CloudVisibility" };
            for (int i = 0; i < names.Length; ++i)
                g_Layers[i] = names[i];
        }

        [SerializeField]
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            return Array.IndexOf(g_Layers, layerName);
        }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? g_Layers[layer] ?? "" : ""; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
