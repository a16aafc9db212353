/*
 * Shows the player's honey dew balance at the end of a level and then animates the balance
 * counting up. Start sets the balance back to what it was before this level's harvest. Animate
 * then moves the harvest into the total in ticking steps, each step multiplied by the level's
 * honey dew multiplier, and finally triggers the Hide animation.
 */
using System.Collections;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class LevelEvaluationHoneyDewDisplay : MonoBehaviour
	{
		[SerializeField]
		private Text m_TotalHoneyDewLabel;
		[SerializeField]
		private Text m_HarvestedHoneyDewLabel;
		[SerializeField]
		private Text m_HoneyDewMultiplierLabel;
		[SerializeField]
		private float m_StepDelay = 0.01f;
		
		private Animator m_Animator;
		private int m_TotalHoneyDew;
		private int m_HarvestedHoneyDew;
		private int m_HoneyDewMultiplier;
		
		
		private void Start()
		{
			m_Animator = GetComponent<Animator>();
			m_HoneyDewMultiplier = Level.Instance().honeyDewMultiplier;
			m_HoneyDewMultiplierLabel.text = "x" + m_HoneyDewMultiplier;
			
			m_HarvestedHoneyDew = (int)Level.Instance().GetResources().GetAvailableResources(FieldResource.ResourceType.HoneyDew);
			// Takes the harvest times the multiplier off the saved amount and clamps the result at
			// zero. For example, a saved 1000 with a harvest of 50 and a multiplier of 2 starts
			// the display at 900.
			m_TotalHoneyDew = Mathf.Max(0, PersistenceManager.GetHoneyDewAmount() - m_HarvestedHoneyDew * m_HoneyDewMultiplier);
			
			UpdateLabels();
			m_HarvestedHoneyDewLabel.enabled = (m_HarvestedHoneyDew != 0);
		}

		/// <summary>
		/// Depends on Start having already fetched the Animator and the starting values.
		/// </summary>
		public void Animate()
		{
			StartCoroutine(AnimateHoneyDewBalance());
		}

		private void UpdateLabels()
		{
			m_HarvestedHoneyDewLabel.text = "+" + MathUtils.GetNumberStringWithSeparators(m_HarvestedHoneyDew);
			m_TotalHoneyDewLabel.text = MathUtils.GetNumberStringWithSeparators(m_TotalHoneyDew);
		}

		public IEnumerator AnimateHoneyDewBalance()
		{
			m_Animator.SetTrigger("Show");
			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.75f));
			
			if (m_HarvestedHoneyDew > 0)
			{
				while(m_HarvestedHoneyDew > 0) 
				{
					// The step size is 15 above 100, 7 above 30 and 1 otherwise, so the harvest
					// reaches exactly zero without going negative. For example, 105 becomes 90
					// after one step of 15, then drops by 7 per step to 27, then by 1 per step to
					// 0.
					int step = 1;
					
					if(m_HarvestedHoneyDew > 30) {
						step = 7;
		             }
					
					if(m_HarvestedHoneyDew > 100) {
						step = 15;
		             }

					// Each step adds the step times the multiplier, so the total rises by the
					// whole harvest times the multiplier over the full loop.
					m_TotalHoneyDew += step * m_HoneyDewMultiplier;
					m_HarvestedHoneyDew -= step;
					
					UpdateLabels();
					AudioManager.PlaySound(SoundType.UI_SingleTick);
					yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(m_StepDelay));
				}
				
				m_HarvestedHoneyDewLabel.enabled = false;
				m_HoneyDewMultiplierLabel.enabled = false;
			}
			
			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

			AudioManager.PlaySound(SoundType.UI_SpendHoneyDew);
			yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(1f));
			
			m_Animator.SetTrigger("Hide");
		}
	}
}
