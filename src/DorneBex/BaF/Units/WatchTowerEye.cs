/*
 * Animates an eye on a tower. While the parent Tower is mounted, the eye moves in, its pupil
 * drifts to random spots and it blinks at random intervals. When the tower is demounted, the eye
 * moves out and both loops stop. Mount events are static, so each handler compares the tower
 * against its own.
 */
using DorneBex.Utils;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.Units
{
	[RequireComponent(typeof(Animator))]
	public class WatchTowerEye : MonoBehaviour 
	{
		[SerializeField]
		private RectTransform m_Pupil;

		[SerializeField]
		private RectTransform m_EyeBackground;

		[SerializeField]
		private float m_EyeRadius = 0.11f;

		[SerializeField]
		private float m_MinBlinkDelay = 0.5f;

		[SerializeField]
		private float m_MaxBlinkDelay = 3f;

		[SerializeField]
		private float m_MinMoveDelay = 0.5f;

		[SerializeField]
		private float m_MaxMoveDelay = 3f;

		[SerializeField] 
		private float m_MovementSmoothing = 9f;

		private Tower m_Tower;
		private Animator m_Animator;

		private void OnEnable()
		{
			m_Tower = GetComponentInParent<Tower>();
			m_Animator = GetComponent<Animator>();

			if (m_Tower == null)
			{
				Debug.LogError("Tower component not found!");
			}
			else
			{
				// Deactivating first puts the animator and coroutines in a known state before
				// activating for an already mounted tower.
				Deactivate();

				if (m_Tower.isMounted)
					Activate();
			}

			Tower.OnTowerMounted -= HandleTowerMounted;
			Tower.OnTowerMounted += HandleTowerMounted;
			Tower.OnTowerDemounted -= HandleTowerDemounted;
			Tower.OnTowerDemounted += HandleTowerDemounted;
		}

		private void OnDisable()
		{
			Tower.OnTowerMounted -= HandleTowerMounted;
			Tower.OnTowerDemounted -= HandleTowerDemounted;
		}

		private void Activate()
		{
			// Resetting the opposite trigger keeps a pending MoveOut from firing after MoveIn.
			m_Animator.ResetTrigger("MoveOut");
			m_Animator.SetTrigger("MoveIn");
			m_EyeBackground.gameObject.SetActive(true);
			StartCoroutine(AnimatePupil());
			StartCoroutine(AnimateBlinking());
		}

		private void Deactivate()
		{
			m_EyeBackground.gameObject.SetActive(false);
			m_Animator.ResetTrigger("MoveIn");
			m_Animator.SetTrigger("MoveOut");
			// Stops both the pupil and blinking loops started by Activate.
			StopAllCoroutines();
		}

		private IEnumerator AnimatePupil()
		{
			while (true)
			{
				float delay = UnityEngine.Random.Range(m_MinMoveDelay, m_MaxMoveDelay);
				yield return new WaitForSeconds(delay);

				// Targets span the eye radius horizontally but only from minus the radius up to
				// zero vertically, keeping the pupil in the lower half.
				Vector3 targetPosition = new Vector3(UnityEngine.Random.Range(-m_EyeRadius, m_EyeRadius), UnityEngine.Random.Range(-m_EyeRadius, 0f), 0f);

				while (m_Pupil.transform.localPosition != targetPosition)
				{
					// Each frame covers a share of the remaining distance, e.g. 0.15 at 60 fps
					// with smoothing 9; the loop ends once Unity's approximate Vector3 equality
					// holds.
					m_Pupil.transform.localPosition = Vector3.Lerp(m_Pupil.transform.localPosition, targetPosition, Time.deltaTime * m_MovementSmoothing);
					yield return null;
				}
			}

		}

		private IEnumerator AnimateBlinking()
		{
			while (true)
			{
				m_Animator.ResetTrigger("Blink");
				float delay = UnityEngine.Random.Range(m_MinBlinkDelay, m_MaxBlinkDelay);
				yield return new WaitForSeconds(delay);
				m_Animator.SetTrigger("Blink");

				yield return null;
			}
		}

		private void HandleTowerMounted(Tower in_Tower)
		{
			try 
			{
				if (m_Tower == in_Tower)
					Activate();
			} 
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void HandleTowerDemounted(Tower in_Tower)
		{
			try 
			{
				if (m_Tower == in_Tower)
					Deactivate();
			} 
			catch (Exception e) 
			{
				ExceptionHandler.HandleException(e);
			}
		}
	}
}
