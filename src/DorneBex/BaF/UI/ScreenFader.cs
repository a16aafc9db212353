/*
 * Drives a full-screen overlay image from one static instance, toward opaque with FadeOut or
 * transparent with FadeIn. The static methods only show the overlay and set a target alpha. Update
 * eases the alpha toward that target using unscaled time and snaps it when close. Once per fade,
 * it then hides the overlay if the target was 0 and raises the static OnFadeComplete.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    // Handles the fading of the screen.
    // Use FadeIn and FadeOut to fade the screen either way. 
    // Use the fade colour property to set the fade colour.
    // Use the fade speed property to set the speed. 
    public class ScreenFader : MonoBehaviour
    {
        /// <summary>
        /// Inspector toggles used as one-shot triggers: Update clears the flag and calls the
        /// matching static method.
        /// </summary>
        [SerializeField]
        private bool m_FadeOut;

        [SerializeField]
        private bool m_FadeIn; 

        private float m_TargetAlpha;

        [SerializeField]
        private float m_FadeSpeed = 1.0f;

        [SerializeField]
        private Color m_OverlayColor = Color.black;

        private float m_CurrentFadeTime = 1.0f;
        private float m_CurrentAlpha = 1.0f;

        private Image m_Overlay;
        private readonly float EPSILON = 0.001f;
        private bool m_FadeComplete;

        public delegate void DelegateFadeComplete();

        public static event DelegateFadeComplete OnFadeComplete;

        private static ScreenFader g_Instance = null;

        private void Awake()
        {
            if(g_Instance == null)
            {
                g_Instance = this;

                m_Overlay = transform.FindChild("FadeOverlay").GetComponent<Image>(); 
                // The overlay starts hidden. Only the first instance looks it up, and the static
                // API always targets that instance.
                m_Overlay.gameObject.SetActive(false); 
            }
        }

        private void Update()
        {
            if (m_FadeOut)
            {
                m_FadeOut = false;
                FadeOut(); 
            }

            if (m_FadeIn)
            {
                m_FadeIn = false;
                FadeIn(); 
            }

            if(currentAlpha != m_TargetAlpha)
            {
                // Lerp covers a fixed fraction of the remaining distance each frame, so the fade
                // slows near the end: at speed 1 with 0.02 s frames, alpha goes 0, 0.02, 0.0396
                // toward 1. Unscaled time keeps fading while timeScale is 0, and a step of 1 or
                // more jumps straight to the target.
                currentAlpha = Mathf.Lerp(currentAlpha, m_TargetAlpha, Time.unscaledDeltaTime * m_FadeSpeed);

                // Clamp fading
                if (Mathf.Abs(m_TargetAlpha - currentAlpha) < EPSILON)
                {
                    // Without the snap, the Lerp would approach the target but never reach it, and
                    // the completion branch would not run.
                    currentAlpha = m_TargetAlpha; 
                }
            }
            else
            {
                // Reached once per fade because FadeIn and FadeOut clear the flag. The flag also
                // starts false with a target of 0, so the first frames settle the alpha at 0 and
                // raise OnFadeComplete once even though no fade was requested.
                if (!m_FadeComplete)
                {
                    m_FadeComplete = true;

                    if (m_TargetAlpha == 0.0f)
                    {
                        currentAlpha = 0.0f;

                        // Once the fade has closed, disable the overlay. 
                        m_Overlay.gameObject.SetActive(false); 
                    }

                    if(OnFadeComplete != null)
                    {
                        OnFadeComplete(); 
                    }
                }
            }
        }

        public static void FadeOut()
        {
            g_Instance.m_TargetAlpha = 1.0f;
            g_Instance.m_Overlay.gameObject.SetActive(true);
            g_Instance.m_FadeComplete = false;
        }

        public static void FadeIn()
        {
            g_Instance.m_Overlay.gameObject.SetActive(true);
            g_Instance.m_TargetAlpha = 0.0f;
            g_Instance.m_FadeComplete = false; 
        }

        public static Color fadeColor
        {
            get { return g_Instance.m_OverlayColor; }
            set { g_Instance.m_OverlayColor = value; }
        }

        public static float fadeSpeed
        {
            get { return g_Instance.m_FadeSpeed; }
            // Clamped to at least 0.1 so a fade cannot stall.
            set { g_Instance.m_FadeSpeed = Mathf.Max(0.1f, value); }
        }

        /// <summary>
        /// Reads the image's alpha but writes through m_OverlayColor, so a new fadeColor takes
        /// effect on the next alpha change, and its own alpha is replaced.
        /// </summary>
        private float currentAlpha
        {
            get { return m_Overlay.color.a; }
            set
            {
                m_OverlayColor.a = value;
                m_Overlay.color = m_OverlayColor; 
            }
        }
    }
}
