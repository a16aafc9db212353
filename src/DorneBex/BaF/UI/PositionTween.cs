/*
 * Bobs a UI element vertically around the world position it had at Start. Each LateUpdate, it
 * evaluates the curve at scaled level time times m_ScaleTime and multiplies the result by m_ScaleY
 * to get the Y offset; for example, a curve value of 0.5 with a scale of 10 lifts the element 5
 * units. Because the curve ping-pongs past its last key, the motion keeps oscillating.
 */
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class PositionTween : MonoBehaviour
    {
        [SerializeField]
        AnimationCurve m_YTweenCurve;

        [SerializeField]
        private float m_ScaleY = 1;

        [SerializeField]
        private float m_ScaleTime = 1;

        private RectTransform m_Transform;  

        private Vector3 m_StartPosition;

        // Use this for initialization
        void Start()
        {
            m_Transform = GetComponent<RectTransform>();
            m_StartPosition = m_Transform.position;
            m_YTweenCurve.postWrapMode = WrapMode.PingPong; 
        }

        // Update is called once per frame
        void LateUpdate()
        {
            m_Transform.position = m_StartPosition + new Vector3(0, m_YTweenCurve.Evaluate(Time.timeSinceLevelLoad * m_ScaleTime) * m_ScaleY, 0);
        }
    }
}
