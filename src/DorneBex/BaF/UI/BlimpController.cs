/*
 * Floating screen-space text label that tracks a world position, rises along a curve and fades out
 * over a fixed lifetime, then despawns itself into the object pool. Initialise sets the text, font
 * size, color, outline and anchor point, and OnEnable resets the timer. Update recomputes position
 * and alpha every frame from the normalized time.
 */
using DorneBex.Utils.ObjectPooling;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    public class BlimpController : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve m_AscendCurve;
        [SerializeField]
        private float m_LifeTime = 2f;
        [SerializeField]
        private float m_AscendHeight = 50f;
        [SerializeField]
        private AnimationCurve m_FadeOutCurve;
        [SerializeField]
        private Text m_Label;
        [SerializeField]
            private Outline m_Outline;

        private float m_Timer;

        private Vector3 m_ReferenceWorldPosition;

        private RectTransform m_RectTransform;

        private Color m_Color;

        private void OnEnable()
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_Color = m_Label.color;
            m_Timer = 0f;
        }

        private void Update()
        {
            m_Timer += Time.deltaTime;
            // Clamped so the curves are sampled only on 0..1. With a 2 s lifetime, 0.5 s in gives
            // 0.25.
            float normalizedTime = Mathf.Clamp01(m_Timer / m_LifeTime); 
            float ascend = m_AscendCurve.Evaluate(normalizedTime) * m_AscendHeight;
            float alpha = m_FadeOutCurve.Evaluate(normalizedTime); 
            // Recomputed every frame from the main camera so the label stays over the world point
            // as the camera moves; the rise is an upward offset in screen pixels.
            Vector3 desiredPosition = Camera.main.WorldToScreenPoint(m_ReferenceWorldPosition) + Vector3.up * ascend;
            m_RectTransform.position = desiredPosition;
            // Only alpha comes from the fade curve; the RGB stays as set in Initialise.
            m_Color.a = alpha;
            m_Label.color = m_Color;

            // Despawns on the frame the timer reaches the lifetime, after that frame's final
            // position and alpha are applied.
            if(m_Timer >= m_LifeTime)
            {
                ObjectPool.Despawn(gameObject);
            }
        }

        public void Initialise(Vector3 in_ReferenceWorldPosition, string in_Text, Color in_Color, Color in_OutlineColor, int in_FontSize)
        {
            m_Label.text = in_Text;
            m_Label.fontSize = in_FontSize;
            m_Color = in_Color;
            m_Outline.effectColor = in_OutlineColor;
            this.m_ReferenceWorldPosition = in_ReferenceWorldPosition;
        }
    }
}
