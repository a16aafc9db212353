/*
 * Drives a level progress bar whose fill tracks time across a level's waves and whose frame
 * carries one marker per wave. On enable it builds the markers at once, or, if the level is not
 * yet initialised, when the level-loaded event fires. Wave events switch the fill between two
 * modes. After a wave completes, Update adds the wave logic's progress time to the progress banked
 * so far. After a wave starts, the fill freezes and pulses between two colours, and the next
 * completion stops the pulse, restores the base colour and plays a delayed sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Audio;
using System.Collections;
using System.Collections.Generic;


namespace DorneBex.BaF.UI
{
    public class LevelProgressBarController : MonoBehaviour
    {
        /// <summary>
        /// Subtracted from both ends of the bar's width to get the span over which wave markers are
        /// spread.
        /// </summary>
        [SerializeField]
        private float                     m_Padding = 25.0f;

        [SerializeField]
        private float                     m_FeedbackDelay = 0.5f;

        [SerializeField]
        private float                     m_MessageDisplayTime = 1.0f;

        [SerializeField]
        private float                     m_FadeOutTime = 1.0f;

        [SerializeField]
        private RectTransform             m_IndicatorPrefab;

        [SerializeField]
        private Image                     m_FrameSprite;

        [SerializeField]
        private Image                     m_FillSprite;

        [SerializeField]
        private float                     m_ProgressBarPulseTime = 1.0f;

        [SerializeField]
        private AudioClip                 m_WaveAlarmSound;

        [SerializeField]
        private AudioClip                 m_WaveCompletedSound;

        [SerializeField]
        private Color                     m_ProgressBarBaseColor;

        [SerializeField]
        private Color                     m_ProgressBarHighlightColor;

        /// <summary>
        /// Markers created by Initialise; a non-empty list is what stops Initialise from building
        /// them a second time.
        /// </summary>
        private List<RectTransform>       m_WaveIndicators = new List<RectTransform>();

        /// <summary>
        /// Sum of all wave delays plus 5 percent, used as the denominator for every fill and marker
        /// fraction. It stays zero when there are no waves, and Update checks for that before
        /// dividing.
        /// </summary>
        private float                     m_TotalDelay;

        /// <summary>
        /// Fraction of the bar banked by completed waves; OnWaveCompleted advances it.
        /// </summary>
        private float                     m_CurrentProgress;

        private float                     m_ProgressTimer;

        /// <summary>
        /// True between a wave's completion and the next wave's start; only then does Update move
        /// the fill.
        /// </summary>
        private bool                      m_UpdateProgress = true;

        private bool                      m_FadeOutStarted;

        private void Start()
        {
        }

        private void Update()
        {
            if(Level.Instance().running)
            {
                if(m_UpdateProgress && m_TotalDelay > 0.0f)
                {
                    m_ProgressTimer = Level.Instance().waveLogic.progressTime;

                    // Example: with a total of 42 and 10 already banked (about 0.238), a progress
                    // time of 5 adds about 0.119, giving a fill of about 0.357.
                    m_FillSprite.fillAmount = m_CurrentProgress + (m_ProgressTimer/m_TotalDelay);
                }
            }
        }

        private void OnEnable()
        {
            // The level may enable this before loading finishes; in that case initialisation waits
            // for OnLevelLoaded.
            if(Level.Instance().IsInitialised())
            {
                Initialise();
            }
            else
            {
                // Removing each handler before adding it keeps a repeated enable from registering
                // it twice.
                Level.OnLevelLoaded -= OnLevelLoaded;
                Level.OnLevelLoaded += OnLevelLoaded;
            }
            Level.OnWaveCompleted -= OnWaveCompleted;
            Level.OnWaveStarted -= OnWaveStarted;
            Level.OnLevelFailed -= OnLevelFailed;
            Level.OnWaveCompleted += OnWaveCompleted;
            Level.OnWaveStarted += OnWaveStarted;
            Level.OnLevelFailed += OnLevelFailed;
        }

        private void OnDisable()
        {
            Level.OnLevelLoaded     -= OnLevelLoaded;
            Level.OnWaveCompleted   -= OnWaveCompleted;
            Level.OnWaveStarted     -= OnWaveStarted;
            Level.OnLevelFailed     -= OnLevelFailed;

            // Ends the colour pulse and any pending feedback sound when this component is
            // disabled.
            StopAllCoroutines();
        }

        private void Initialise()
        {
            WaveConfig[] waves = Level.Instance().waveLogic.waves;
            // Building only while no markers exist makes repeat calls from OnEnable and
            // OnLevelLoaded harmless.
            if(waves != null && m_WaveIndicators.Count == 0)
            {
                // Calculate the time for the complete progress bar
                m_TotalDelay = 0.0f;
                foreach(WaveConfig wave in waves)
                {
                    m_TotalDelay += wave.delay;
                }

                // Calculate position for the wave indicators
                float lastWaveProgress = 0.0f;
                float availableWidth = GetComponent<RectTransform>().rect.width - (m_Padding * 2);

                // Add some extra time at the end of the level, where the bar reaches its end
                m_TotalDelay += m_TotalDelay * 0.05f;

                foreach(WaveConfig wave in waves)
                {
                    float waveDuration = wave.delay / m_TotalDelay;
                
                    // Use this wave's delay time as a percentage of the total level time
                    float currentWaveProgress = lastWaveProgress + waveDuration;

                    RectTransform newIndicator = Instantiate(m_IndicatorPrefab);
                    // Markers are parented to the frame, so their anchored x is measured inside
                    // it.
                    newIndicator.SetParent(m_FrameSprite.rectTransform);
                    newIndicator.localScale = Vector3.one;

                    // Each marker sits at its cumulative fraction of the span. With a 550-unit bar
                    // and 25 padding the span is 500, so fractions 0.238, 0.714 and 0.952 give x
                    // of about 119, 357 and 476.
                    Vector3 positionX = new Vector3(availableWidth * currentWaveProgress, 0.0f, 0.0f);
                    newIndicator.anchoredPosition3D = positionX;
                    m_WaveIndicators.Add(newIndicator);

                    lastWaveProgress += waveDuration;
                }
            }
        }

        private IEnumerator DelayedFeedback(float in_Delay)
        {
            yield return new WaitForSeconds(in_Delay);

            AudioManager.PlaySound(SoundType.Game_WaveDefeated);
        }

        private IEnumerator DelayedFadeOut(float in_Delay)
        {
            yield return new WaitForSeconds(in_Delay);
        }

        /// <summary>
        /// Ping-pongs the fill colour between base and highlight, one leg per
        /// m_ProgressBarPulseTime seconds of scaled time, until StopAllCoroutines ends it. Example:
        /// with a 1-second pulse, half a second in gives an even mix; after the flip the factor
        /// runs from 1 back to 0.
        /// </summary>
        private IEnumerator AnimateProgressBarColor()
        {
            float elapsedTime       = 0.0f;
            float interpolationFactor;
            bool  lerpBack          = false;

            while(true)
            {
                interpolationFactor = elapsedTime/m_ProgressBarPulseTime;
                if(lerpBack)
                {
                    interpolationFactor = 1.0f - interpolationFactor;
                }

                Color newColor          = Color.Lerp(m_ProgressBarBaseColor, m_ProgressBarHighlightColor, interpolationFactor);
                m_FillSprite.color      = newColor;

                elapsedTime             += Time.deltaTime;

                if(elapsedTime >= m_ProgressBarPulseTime)
                {
                    elapsedTime = 0.0f;
                    lerpBack    = !lerpBack;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// in_Wave is treated as 1-based, so wave 1 banks waves[0].delay. Any exception, such as an
        /// out-of-range index, goes to the shared handler.
        /// </summary>
        private void OnWaveCompleted(int in_Wave)
        {
            try
            {
                WaveConfig[] waves = Level.Instance().waveLogic.waves;

                m_CurrentProgress += ( waves[in_Wave-1].delay / m_TotalDelay );
                m_UpdateProgress = true;
                m_ProgressTimer = 0.0f;

                m_FillSprite.color = m_ProgressBarBaseColor;
                // Stops the pulse begun in OnWaveStarted; the base colour is set first so the bar
                // does not keep a mid-pulse tint.
                StopAllCoroutines();

                StartCoroutine(DelayedFeedback(m_FeedbackDelay));
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }

        private void OnWaveStarted(int in_Wave)
        {
            try
            {
                // Freezes the fill where it stands for the length of the wave.
                m_UpdateProgress = false;

                AudioManager.PlaySound(SoundType.Game_WaveStarted);

                StartCoroutine(AnimateProgressBarColor());
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }

        private void OnLevelLoaded()
        {
            try
            {
                Initialise();
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }

        private void OnLevelFailed()
        {
            try
            {
                // After a failure, wave completions stop advancing the bar; only a later OnEnable
                // subscribes the handler again.
                Level.OnWaveCompleted -= OnWaveCompleted;
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }

        public void OnMessageAppearAnimationFinished()
        {
            try
            {
                StartCoroutine(DelayedFadeOut(m_MessageDisplayTime));
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }

        public void OnMessageFadeOutFinished()
        {
            try
            {
            }
            catch (System.Exception exc)
            {
                Utils.ExceptionHandler.HandleException(exc);
            }
        }
    }
}
