/*
 * Exposes the level file assigned in the inspector, together with the first Image on this object
 * or its children and a child transform named ButtonAnchor. Both lookups are refreshed each time
 * the object is enabled and are null before the first enable.
 */
using DorneBex.BaF.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	public class LevelAnchorData : MonoBehaviour
	{
		[SerializeField]
		private LevelFile 	m_LevelFile;

		private Image 		m_PathImage;
		private Transform	m_ButtonAnchor;



        #region --------------- Unity API ---------------

		private void		OnEnable()
		{
			m_PathImage		= GetComponentInChildren<Image>();
			m_ButtonAnchor	= transform.FindChild("ButtonAnchor");
		}

        #endregion



        #region --------------- Accessors ---------------

        public LevelFile	levelFile
		{
			get
			{
				return m_LevelFile;
			}
		}

		public Image		pathImage
		{
			get
			{
				return m_PathImage;
			}
		}

		public Transform 	buttonAnchor
		{
			get
			{
				return m_ButtonAnchor;
			}
		}

        #endregion
	}
}
