/*
 * Shows a character hint for a newly researched technology. Start pops the pending technology from
 * persistence and, for each inspector entry whose identifier matches, runs AnimateHint with the
 * localized text. That coroutine highlights the object named ResearchButton, raises the highlight
 * canvas and blocks touches, then opens the character dialog. When talking ends, OnTalkEnded
 * unsubscribes and starts AnimateHintEnd, which hides the character and restores the canvas order
 * and touch input.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using DorneBex.BaF.Config;
using System.Collections;
using DorneBex.BaF.Persistence;

namespace DorneBex.BaF.UI
{
	public class NewResearchHint : MonoBehaviour
	{
		[System.Serializable]
		public struct TechnologyHintData
		{
			public string identifier;
			public string locaKey;
		}

		[SerializeField] CharacterConfig m_CharacterConfig;
		[SerializeField] TechnologyHintData[] m_TechnologyHints;
		[SerializeField] CharacterDialog.Side m_CharacterSide;

		string[] m_PendingNewTechnologies;
		string m_CurrentTechnologyIdentifier;
		HighlightController.Highlight m_Highlight;

		void Start()
		{
			m_CurrentTechnologyIdentifier = PersistenceManager.PopPendingNewTechnology();

			// A null or empty identifier means nothing is pending, so no hint is shown.
			if (m_CurrentTechnologyIdentifier != null && m_CurrentTechnologyIdentifier.Length > 0)
			{
				for (int i = 0; i < m_TechnologyHints.Length; i++)
				{
					if (m_TechnologyHints[i].identifier == m_CurrentTechnologyIdentifier)
					{
						string hintText = LocalizationManager.GetTermTranslation(m_TechnologyHints[i].locaKey);
						StartCoroutine(AnimateHint(hintText));
					}
				}		
			}
		}

		IEnumerator AnimateHint(string in_HintText)
		{
			yield return new WaitForSeconds(2.0f);

			GameObject shopButtonGO = GameObject.Find("ResearchButton");
			m_Highlight = HighlightController.Instance.GetGUIHighlight(shopButtonGO, 0.3f);
			m_Highlight.LoopedPlink();
			HighlightController.Instance.GetComponent<Canvas>().sortingOrder = 9;
			HighlightController.Instance.blockTouches = true;

			yield return new WaitForSeconds(1.0f);

			// Removing before adding keeps a single subscription if this coroutine runs more than
			// once.
			CharacterDialog.OnTalkEnded -= OnTalkEnded;
			CharacterDialog.OnTalkEnded += OnTalkEnded;
			// The config goes only to the side named by m_CharacterSide; the other side gets null.
			CharacterDialog.StartDialog(m_CharacterSide == CharacterDialog.Side.Left ? m_CharacterConfig : null, m_CharacterSide == CharacterDialog.Side.Right ? m_CharacterConfig : null);
			CharacterDialog.Talk(m_CharacterSide, in_HintText); 
		}

		IEnumerator AnimateHintEnd()
		{	
			CharacterDialog.Hide(m_CharacterSide);

			yield return new WaitForSeconds(1.0f);
			HighlightController.Instance.GetComponent<Canvas>().sortingOrder = 4;
			HighlightController.Instance.blockTouches = false;

			if (m_Highlight != null)
			{
				m_Highlight.Deactivate();
				m_Highlight = null;
			}
		}

		void OnTalkEnded(CharacterDialog.Side in_Side)
		{
			CharacterDialog.OnTalkEnded -= OnTalkEnded;
			StartCoroutine(AnimateHintEnd());
		}
	}
}
