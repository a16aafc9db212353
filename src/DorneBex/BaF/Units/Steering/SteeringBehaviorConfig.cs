/*
 * Serializable settings for one steering behaviour: blend weight, debug drawing and colour, and a
 * max-speed flag.
 */
using UnityEngine;

namespace DorneBex.BaF.Units.Steering
{
    [System.Serializable]
    public class SteeringBehaviorConfig
    {
        public bool UseGlobalMaxSpeed;
        public bool ShowDebug;
        public Color DebugColor;
        public float Weight = 1.0f;
    }
}
