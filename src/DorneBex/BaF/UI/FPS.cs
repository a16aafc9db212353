using UnityEngine;
using UnityEngine.UI;
namespace DorneBex.BaF.UI
{
    [RequireComponent(typeof(Text))]
    public class FPS : MonoBehaviour
    {
        //number of frames to average over
        private int m_MeasuredFrameCount = 60;

        //need current fps to calculate it
        private float m_FPS;

        //sum of the per-frame fps values within the measured frames
        private float m_ElapsedTime;

        //current frame counter for measure
        private int m_CurrentFrameCount;

        //link to text field for print FPS
        private Text m_Label;

        private void Start()
        {
            m_Label = GetComponent<Text>();
            m_Label.text = m_FPS.ToString("F2") + " fps";
        }

        private void Update()
        {
            //normalization for scalable variable speed
            m_ElapsedTime += 1f / Time.unscaledDeltaTime;
            m_CurrentFrameCount += 1;
            //average fps once the measured frame count is reached
            if (m_CurrentFrameCount == m_MeasuredFrameCount)
            {
                m_FPS = m_ElapsedTime / m_MeasuredFrameCount;
                m_CurrentFrameCount = 0;
                m_ElapsedTime = 0;
            }

            m_Label.text = m_FPS.ToString("F2") + " fps";
        }
    }
}
