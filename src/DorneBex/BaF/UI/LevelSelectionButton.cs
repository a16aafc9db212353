/*
 * A numbered button that loads its level when clicked. If saved progress has not yet reached that
 * level, it shows a not-active overlay and ignores clicks.
 */
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI {
	public class LevelSelectionButton : MonoBehaviour {
		[SerializeField] private Text m_Text;
		[SerializeField] private Image m_Image;
		[SerializeField] private Image m_NotActiveImage;
		
		private bool m_Active = true;
		private LevelFile m_Level;

		public void Initialize(Sprite in_Sprite, int in_LevelNumber, LevelFile in_Level)
		{
			m_Image.sprite = in_Sprite;
			m_Text.text = in_LevelNumber.ToString();
			m_Level = in_Level;

			int levelProgress = PersistenceManager.GetLevelProgress();
			// For example, with a saved progress of 2, level 3 stays active (2 > 2 is false) and
			// level 4 is deactivated (3 > 2).
			if(in_Level.levelNumber - 1 > levelProgress)
			{
				Deactivate();
			}
		}

		private void Deactivate()
		{
			m_NotActiveImage.enabled = true;
			// Nothing sets this back to true, so once a button is deactivated it stays that way.
			m_Active = false;
		}

		public void OnClicked()
		{
			if(m_Active)
			{
				LevelManager.Instance.LoadLevel(m_Level);
			}
		}
	}
}
