/*
 * Plays the star rating sequence on the result screen for the level in Level.Instance(). Start
 * fills the target labels and then runs AnimateLevelRating. That coroutine chains the honey pot
 * count-up, the play time count-up and the special task check, with waits between them. Each step
 * that meets its criterion lights its own star through ActivateStar: star 0 for honey pots, 1 for
 * play time and 2 for the special task. A sound marks a full set of stars, and the honey dew
 * balance animation closes the sequence when that feature is unlocked.
 */
#region Using

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.Utils;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UnityServices;
using I2.Loc;

#endregion

namespace DorneBex.BaF.UI
{
    public class LevelRatingAnimation : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private LevelEvaluationHoneyDewDisplay m_HoneyDewDisplay = null;

        [SerializeField]
        private Text m_PlayTimeLabel;

        [SerializeField]
        private Text m_StarPlayTimeLabel;

        [SerializeField]
        private Text m_HoneyPotsLabel;

        [SerializeField]
        private Text m_StarHoneyPotsLabel;

        [SerializeField]
        private Text m_SpecialTaskDescriptionLabel;

        [SerializeField]
        private Image[] m_Stars;

        private int m_StarIndex;
        /// <summary>
        /// Taken from the running Level in Start and read by every animation step.
        /// </summary>
        private LevelFile m_LevelFile;

        #endregion

        #region Methods

        private void Start()
        {
            m_LevelFile = Level.Instance().CurrentLevelFile;

            string translatedSpecialTaskDescription;

            m_SpecialTaskDescriptionLabel.text =
                LocalizationManager.TryGetTermTranslation(m_LevelFile.ratingCriteria.specialTaskDescription,
                            out translatedSpecialTaskDescription) ? translatedSpecialTaskDescription :
                            m_LevelFile.ratingCriteria.specialTaskDescription;

            // Target shown as minimum remaining pots over starting pots, e.g. "7/10".
            m_StarHoneyPotsLabel.text = 
                m_LevelFile.ratingCriteria.minRemainingHoneyPots.ToString() + "/" + 
                m_LevelFile.config.inititialHealthPoints;

            m_StarPlayTimeLabel.text =
                TimeUtils.GetFormattedTime(m_LevelFile.ratingCriteria.maxPlayTime);

            // Both counters start at zero and are counted up to the real values by the animations.
            m_HoneyPotsLabel.text = "0/" + m_LevelFile.config.inititialHealthPoints;
            m_PlayTimeLabel.text = "00:00";

            m_StarIndex = 0;

            if (Level.Instance() != null)
            {
                StartCoroutine(AnimateLevelRating());
            }
        }

        /// <summary>
        /// The steps run one after another because each is awaited. The stars they light are
        /// started without waiting, so a star appears at once without holding up the next step.
        /// </summary>
        private IEnumerator AnimateLevelRating()
        {
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(1.5f));

            yield return StartCoroutine(AnimateHoneyPots());

            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

            yield return StartCoroutine(AnimatePlayTime());
            
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(1f));
            
            yield return StartCoroutine(AnimateSpecialTask());
            
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

            // Any star still inactive blocks the bonus sound; with an empty star array the check
            // passes.
            bool allStarsActive = true;

            for (int i = 0; i < m_Stars.Length; i++)
            {
                if (!m_Stars[i].gameObject.activeSelf)
                {
                    allStarsActive = false;
                }
            }

            if (allStarsActive)
            {
                AudioManager.PlaySound(SoundType.UI_PremiumItemPurchased_Small);

                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));
            }
            
            if (PersistenceManager.IsFeatureUnlocked(FeatureType.HoneyDew))
            {
                yield return StartCoroutine(m_HoneyDewDisplay.AnimateHoneyDewBalance());
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));
            }
        }

        private IEnumerator AnimateSpecialTask()
        {
            if (Level.Instance().specialTaskCompleted)
            {
                StartCoroutine(ActivateStar(2));
            }

            yield return null;
        }

        /// <summary>
        /// Counts the label from 0 up to the remaining pots inclusive, one tick every 0.05 s. With
        /// 7 remaining, the label updates eight times, from "0/10" to "7/10". The star is earned
        /// when the remaining count reaches minRemainingHoneyPots.
        /// </summary>
        private IEnumerator AnimateHoneyPots()
        {
            int maxHoneyPots = m_LevelFile.config.inititialHealthPoints;
            int remainingHoneyPots = Level.Instance().currentHealthPoints;

            for (int i = 0; i <= remainingHoneyPots; i++)
            {
                m_HoneyPotsLabel.text = i.ToString() + "/" + maxHoneyPots.ToString();

                AudioManager.PlaySound(SoundType.UI_SingleTick);
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.05f));
            }

            if (remainingHoneyPots >= m_LevelFile.ratingCriteria.minRemainingHoneyPots)
            {
                StartCoroutine(ActivateStar(0));
            }
            
            yield return null;
        }

        /// <summary>
        /// Counts the shown time up in steps that shrink as it nears the real time: 15 while more
        /// than 90 s remain, 10 above 30, 5 above 10, otherwise 1. For 100 s the label passes 15,
        /// 25 and so on to 75, then 80, 85, 90, then 91 to 100 one at a time. Mathf.Min keeps the
        /// last step from passing the real time, and a play time of 0 skips the loop.
        /// </summary>
        private IEnumerator AnimatePlayTime()
        {
            int playTime = Level.Instance().playTime;
            int seconds = 0;

            m_PlayTimeLabel.text = TimeUtils.GetFormattedTime(seconds);

            while (seconds < playTime)
            {
                int delta = playTime - seconds;
                int step = 1;

                if (delta > 10)
                    step = 5;

                if (delta > 30)
                    step = 10;

                if (delta > 90)
                    step = 15;

                seconds += step;

                seconds = Mathf.Min(seconds, playTime);

                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.05f));

                m_PlayTimeLabel.text = TimeUtils.GetFormattedTime(seconds);
                AudioManager.PlaySound(SoundType.UI_SingleTick);
            }

            // The star needs a play time at or under maxPlayTime, so an equal time still earns it.
            if (playTime <= m_LevelFile.ratingCriteria.maxPlayTime)
            {
                StartCoroutine(ActivateStar(1));
            }

            yield return null;
        }

        private IEnumerator AddStar()
        {
            if (m_StarIndex < m_Stars.Length)
            {
                m_Stars[m_StarIndex].gameObject.SetActive(true);
            }

            m_StarIndex++;

            yield return null;
        }

        /// <summary>
        /// Out-of-range indexes do nothing and play no sound.
        /// </summary>
        private IEnumerator ActivateStar(int in_Index)
        {
            if (in_Index >= 0 && in_Index < m_Stars.Length)
            {
                m_Stars[in_Index].gameObject.SetActive(true);

                AudioManager.PlaySound(SoundType.UI_HoneyCombCollected);
            }

            yield return null;
        }

        public void OnHoneyDewShowAnimationFinished()
        {
        }

        #endregion
    }
}
