/*
 * When enabled, hides the assigned content and re-shows it at the end of that frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex
{
	public class HintDisplayController : MonoBehaviour
	{
		#region Private Fields

		[SerializeField]
		private				Text m_Label;
		[SerializeField]
		private				GameObject	m_Content;

		#endregion
		#region Unity Methods

		private void OnEnable()
		{
			StartCoroutine (Show ());
		}

		private	void	Update () {
		}

		private IEnumerator Show()
		{
			m_Content.SetActive (false);
			// Reactivating only after this frame has rendered makes the content go through a real
			// off-then-on cycle.
			yield return new WaitForEndOfFrame ();
			m_Content.SetActive (true);
		}
		#endregion

	}
}
