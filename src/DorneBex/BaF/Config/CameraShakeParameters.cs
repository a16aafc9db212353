/*
 * Serializable camera-shake settings: an on/off flag plus magnitude, duration and speed.
 */
using UnityEngine;

namespace DorneBex.BaF.Config
{
    [System.Serializable]
    public class CameraShakeParameters
    {
        public bool causeCameraShake = false;
        public float magnitude = 0.05f;
        public float duration = 0.5f;
        public float speed = 5f;

    }
}
