/*
 * Animates an on-screen integer toward a target value one small step at a time, updating a text
 * label, an image fill and a tick sound on each step. Initialise sets the displayed and target
 * values to the same start value and turns on the per-frame animation. SetTargetValue only moves
 * the target, and Update then closes the gap. All per-counter state lives in a ValueAnimationData
 * instance shared by these methods.
 */
using UnityEngine;
using UnityEngine.UI;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	public class ResourceDisplayController : MonoBehaviour 
	{
		[SerializeField]
		protected Image							m_FillSprite;
		
		[SerializeField]
		protected Text							m_Label;

		[SerializeField]
		protected AnimationCurve				m_Curve;

		protected int							m_StartAmount;

		[SerializeField]
		protected float							m_FeedbackDelay = 0.25f;
		[SerializeField]
		protected float							m_MinTime = 0.1f;
		[SerializeField]
		protected float							m_MaxTime = 0.75f;
		[SerializeField]
		protected int							m_MaxDelta = 10;

		protected bool							m_Initialised;

		protected ValueAnimationData						m_ResourceAnimationData = new ValueAnimationData();

		/// <summary>
		/// Nothing animates until Initialise has run, since the label and max value are unset
		/// before then.
		/// </summary>
		private void Update()
		{
			if(m_Initialised)
			{		
				UpdateResourceLabel();
			}
		}

		protected virtual void Initialise(int in_InitialValue, int in_MaxValue)
		{
			m_StartAmount = in_InitialValue;

			ValueAnimationData data = m_ResourceAnimationData;

			// Setting both values equal means no animation plays for the starting amount.
			data.displayedValue = data.targetValue = in_InitialValue;
			data.maxValue = in_MaxValue;

			if(m_Label != null)
			{
				data.label = m_Label;
				data.label.text = DorneBex.Utils.MathUtils.GetNumberStringWithSeparators(in_InitialValue);
			}
			if(m_FillSprite != null)
			{
				// Gives the fill as a 0..1 ratio when the value is within 0..max, e.g. 30 of 120
				// gives 0.25.
				m_FillSprite.fillAmount = (float)data.displayedValue / (float)data.maxValue;
			}
			m_Initialised = true;
		}

		/// <summary>
		/// Alternates between two phases. A frame with no pending delay schedules one, and later
		/// frames count it down and take a step when it expires, so each step costs its delay plus
		/// one frame.
		/// </summary>
		protected void UpdateResourceLabel()
		{
			ValueAnimationData data = m_ResourceAnimationData;

			// activity running
			if(data.displayedValue != data.targetValue)
			{
				// debounce system time
				if(data.timeToNextChange > 0f)
				{
					data.timeToNextChange -= Time.deltaTime;

					// time to increase/decrease displayed score
					if(data.timeToNextChange <= 0f)
					{
						// normal increment
						int sizeOfIncrement = 1;
						// larger differences are counted in bigger steps
						if(Mathf.Abs(data.displayedValue - data.targetValue) > 50)
							sizeOfIncrement = 2;
						// Step sizes never overshoot: 3 is used only when more than 100 remain and
						// 2 only when more than 50 remain. For example, 101 remaining steps to 98.
						if(Mathf.Abs(data.displayedValue - data.targetValue) > 100)
							sizeOfIncrement = 3;

						// Sign of the remaining difference picks the direction, so the same code
						// counts up or down.
						data.displayedValue += sizeOfIncrement * (int)Mathf.Sign((float)(data.targetValue - data.displayedValue));

						if(data.label != null)
						{
							UpdateLabelText(data.label, data.displayedValue);    
						}

						DorneBex.BaF.Audio.AudioManager.PlaySound(DorneBex.BaF.Audio.SoundType.UI_SingleTick, false, 1.0f);

						if(m_FillSprite != null)
						{
							m_FillSprite.fillAmount = (float)data.displayedValue / (float)data.maxValue;
						}
					}
				}
				// calculate new debounce system time
				else
				{
					var currentDelta = Mathf.Abs(data.targetValue - data.displayedValue);

					if(currentDelta != 0)
					{
						// Distance is normalised against m_MaxDelta and inverted, so any gap of
						// m_MaxDelta or more evaluates the curve at 0. With the default 10, a gap
						// of 5 evaluates it at 0.5.
						data.interpolationValue = m_Curve.Evaluate(1f - Mathf.Clamp01((float)currentDelta / (float)m_MaxDelta));
						// With a linear 0-to-1 curve and the default times, a gap of 10 waits 0.1
						// s and a gap of 1 waits about 0.685 s.
						data.timeToNextChange = Mathf.Lerp(m_MinTime, m_MaxTime, data.interpolationValue);
					}
				}
			}
		}

		/// <summary>
		/// Overridable so subclasses can format the shown number differently.
		/// </summary>
		protected virtual void UpdateLabelText(Text in_Label, int in_Amount)
		{
			in_Label.text = MathUtils.GetNumberStringWithSeparators(in_Amount); 
		}

		protected void SetTargetValue(int in_Value)
		{
			ValueAnimationData data = m_ResourceAnimationData;

			data.targetValue = in_Value;
		}
	}

	/// <summary>
	/// Mutable per-counter animation state, handed around by reference so edits through a local
	/// variable persist.
	/// </summary>
	public class ValueAnimationData
	{
		public int			nextTargetValue;
		public int			targetValue;
		public int			displayedValue;
		public int			maxValue;
		public float		timeToNextChange;
		public float		interpolationValue;
		public AudioSource	audioSource;

		public Text			label;
	}
}
