/*
 * Tutorial hint on the UI canvas: a finger marker that glides from a world position to another
 * one, rests there briefly and starts over, until the ScriptSequence despawns it. Both ends are
 * re-projected with Camera.main every frame, so the hint follows a moving camera. The canvas is a
 * screen-space overlay, where a RectTransform's position is in screen pixels.
 */
using UnityEngine;

namespace DorneBex.BaF.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class TouchGestureVisualization : MonoBehaviour
    {
        [SerializeField]
        private float m_MoveDuration = 1.0f;
        [SerializeField]
        private float m_HoldDuration = 0.5f;

        private RectTransform m_RectTransform;
        private Vector3 m_WorldStart;
        private Vector3 m_WorldTarget;
        private float m_Timer;
        private bool m_IsInitialised = false;

        public void Initialise(Vector3 in_WorldStart, Vector3 in_WorldTarget)
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_WorldStart = in_WorldStart;
            m_WorldTarget = in_WorldTarget;
            m_Timer = 0.0f;
            m_IsInitialised = true;
            UpdatePosition();
        }

        private void OnDisable()
        {
            // Pooled: wait for the next Initialise.
            m_IsInitialised = false;
        }

        private void Update()
        {
            if (!m_IsInitialised)
                return;

            // Unscaled, so the hint keeps moving while the game is paused.
            m_Timer += Time.unscaledDeltaTime;
            float loopDuration = m_MoveDuration + m_HoldDuration;
            if (loopDuration > 0.0f && m_Timer >= loopDuration)
                m_Timer %= loopDuration;

            UpdatePosition();
        }

        private void UpdatePosition()
        {
            Camera camera = Camera.main;
            if (camera == null)
                return;

            float t = m_MoveDuration > 0.0f ? Mathf.Clamp01(m_Timer / m_MoveDuration) : 1.0f;
            Vector3 start = camera.WorldToScreenPoint(m_WorldStart);
            Vector3 target = camera.WorldToScreenPoint(m_WorldTarget);
            Vector3 position = Vector3.Lerp(start, target, Mathf.SmoothStep(0.0f, 1.0f, t));
            position.z = 0.0f;
            m_RectTransform.position = position;
        }
    }
}
