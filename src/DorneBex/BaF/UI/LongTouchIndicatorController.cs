/*
 * Shows a shrinking circle while a long touch charges, following either a target object or the
 * touch on screen. It reports start, full charge and cancellation through static events. A single
 * scene instance is found lazily and driven through static methods. Each method stops whatever
 * animation is running and starts one coroutine: charge, immediate cancel or fade-out. m_State
 * keeps a call from restarting the animation already in progress, and the visible flag makes
 * cancel and fade-out do nothing when nothing is shown.
 */
using System.Collections;
using DorneBex.Utils.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
    /// <summary>
    /// Long touch indicator controller.
    /// </summary>
    public class LongTouchIndicatorController : MonoBehaviour
    {
        public delegate void DelegateLongTouchStart();
        public delegate void DelegateLongTouchFullyCharged();
        public delegate void DelegateLongTouchCanceled();

        public static event DelegateLongTouchFullyCharged OnDelegateLongTouchFullyCharged;
        public static event DelegateLongTouchCanceled OnLongTouchCanceled;
        public static event DelegateLongTouchStart OnLongTouchStarted;

        public enum State
        {
            Charge,
            CancelCharge,
            FadeOut,
            Invisible,
        }

        /// <summary>
        /// Start Circle
        /// </summary>
        [SerializeField]
        private float        m_MaxRadiusInches = 1.5f;

        /// <summary>
        /// End Circle
        /// </summary>
        [SerializeField]
        private float        m_MinRadiusInches = 0.75f;


        private Image        m_IndicatorImage;
        private Transform    m_Target;
        private Vector3      m_CurrentPosition;
        private bool         m_IsFirstTouch = true;
        private RaycastHit   m_RaycastData = new RaycastHit();
        private bool         m_FullyCharged;

        static private LongTouchIndicatorController g_Instance = null;

        /// <summary>
        /// Looked up with FindObjectOfType on first use and cached; all static members go through
        /// it, so one indicator has to exist in the scene.
        /// </summary>
        static private LongTouchIndicatorController instance
        {
            get
            {
                if (g_Instance == null)
                    g_Instance = Object.FindObjectOfType<LongTouchIndicatorController>();
                return g_Instance;
            }
        }

        /// <summary>
        /// Starts Invisible and is set by each animation coroutine. After a charge completes it
        /// stays Charge until a cancel or fade-out runs, so StartCharge does nothing in between.
        /// </summary>
        private State m_State = State.Invisible;

        private void Awake()
        {
            m_IndicatorImage = GetComponent<Image>();
            // Hidden until the first charge starts.
            m_IndicatorImage.enabled = false;
        }

        private void OnLevelWasLoaded(int in_Level)
        {
            try
            {
                // Hides the indicator again whenever a new scene is loaded.
                m_IndicatorImage.enabled = false;
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }

        private void Update()
        {
            if (m_Target != null)
            {
                // With a target, the indicator tracks that object's screen position through the
                // main camera.
                m_CurrentPosition = Camera.main.WorldToScreenPoint(m_Target.transform.position);
            }
            else
            {
                Vector2 touchPosition = GestureManager.Instance().GetTouchPosition();
                // A zero position is taken as no touch, so the indicator stays where it last was.
                if (touchPosition != Vector2.zero)
                {
                    m_CurrentPosition = touchPosition;
                }
            }

            m_IndicatorImage.rectTransform.position = m_CurrentPosition;
        }

        public static bool fullyCharged
        {
            get { return instance.m_FullyCharged; }
        }

        public static bool visible
        {
            get { return instance.m_IndicatorImage.enabled; }
        }

        public static void StartCharge(float in_ChargeTime, Transform in_Target = null)
        {
            if (instance.m_State != State.Charge)
            {
                instance.StopAllCoroutines();
                instance.StartCoroutine(instance.AnimateCharge(in_ChargeTime, in_Target));
            }
        }

        public static void CancelCharge(Transform in_Target = null)
        {
            if (visible
                && instance.m_State != State.CancelCharge)
            {
                instance.StopAllCoroutines();
                instance.StartCoroutine(instance.AnimateCancelCharge(in_Target));
            }
        }

        public static void StartFadeOut(Transform in_Target = null)
        {
            if (visible
                && instance.m_State != State.FadeOut)
            {
                instance.StopAllCoroutines();
                instance.StartCoroutine(instance.AnimateFadeOut(in_Target));
            }
        }

        private IEnumerator AnimateCharge(float in_ChargeTime, Transform in_Target = null)
        {
            if (OnLongTouchStarted != null)
                OnLongTouchStarted();

            m_FullyCharged = false;
            m_Target = in_Target;
            m_State = State.Charge;

            m_IndicatorImage.enabled = true;
            m_IndicatorImage.fillAmount = 1.0f;

            Color newColor = m_IndicatorImage.color;
            newColor.a = 1.0f;
            m_IndicatorImage.color = newColor;

            // Screen.dpi can report zero, so 96 is assumed. Sizes are scaled against a
            // 1920-pixel-wide layout. With dpi 96 on a 1920-wide screen the circle goes from 144
            // to 72 pixels; on a 960-wide screen the scaling is 2, giving 288 to 144.
            float dpi = (Screen.dpi > 0.0f) ? Screen.dpi : 96.0f;
            float scaling = 1920.0f / Screen.width;
            float maxRadiusPixels = m_MaxRadiusInches * dpi * scaling;
            float minRadiusPixels = m_MinRadiusInches * dpi * scaling;
           
            float elapsedTime = 0.0f;
            
            while (elapsedTime <= in_ChargeTime)
            {
                // Unscaled time keeps the charge running while the game's time scale is zero.
                elapsedTime += Time.unscaledDeltaTime;
                
                float interpolationFactor = Mathf.Min(elapsedTime / in_ChargeTime, 1.0f);
                // Linear blend from the max to the min size; halfway through a 144-to-72 charge
                // the size is 108.
                float size = maxRadiusPixels * (1.0f - interpolationFactor) + minRadiusPixels * interpolationFactor;
                m_IndicatorImage.rectTransform.sizeDelta = new Vector2(size, size);

                yield return new WaitForEndOfFrame();
            }

            // Reached once elapsed time exceeds in_ChargeTime. The flag is set before the event
            // fires, so listeners already see fullyCharged as true.
            m_FullyCharged = true;

            if (OnDelegateLongTouchFullyCharged != null)
                OnDelegateLongTouchFullyCharged();
        }

        private IEnumerator AnimateCancelCharge(Transform in_Target)
        {
            // Cancel hides the image at once, with no fade.
            m_State = State.CancelCharge;
            m_Target = in_Target;

            if (OnLongTouchCanceled != null)
                OnLongTouchCanceled();

            m_FullyCharged = false;
            m_IndicatorImage.enabled = false;

            yield return null;
        }

        /// <summary>
        /// Fires the same canceled event as AnimateCancelCharge, then fades alpha from 1 to 0 over
        /// 0.3 seconds of unscaled time.
        /// </summary>
        private IEnumerator AnimateFadeOut(Transform in_Target)
        {
            if (OnLongTouchCanceled != null)
                OnLongTouchCanceled();

            m_Target = in_Target;
            m_State = State.FadeOut;

            float elapsedTime = 0.0f;
            float fadeOutDuration = 0.3f;
            Color newColor = m_IndicatorImage.color;

            while (elapsedTime <= fadeOutDuration)
            {
                elapsedTime += Time.unscaledDeltaTime;

                newColor.a = 1.0f - (elapsedTime / fadeOutDuration);
                m_IndicatorImage.color = newColor;

                yield return new WaitForEndOfFrame();
            }

            // Alpha goes back to full, and only the enabled flag hides the image.
            newColor.a = 1.0f;
            m_IndicatorImage.color = newColor;
            m_IndicatorImage.enabled = false;
            m_FullyCharged = false;
        }
    }
}
