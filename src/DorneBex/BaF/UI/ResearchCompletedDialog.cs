/*
 * Dialog announcing a finished research item. Setting researchItem stores it and reruns
 * Initialise, which fits the item's icon into a square box of m_MaxPreviewImageSize; the
 * research-complete sound plays once the open animation ends.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;


namespace DorneBex.BaF.UI
{
	public class ResearchCompletedDialog : ModalDialog 
	{
		[SerializeField]
		private Image          m_IconImage;

		private ResearchItem   m_ResearchItem;

        [SerializeField]
        private float           m_MaxPreviewImageSize = 286f;


		protected override void OnEnter()
		{
			base.OnEnter ();
		}

		protected override void OnExit()
		{
			base.OnExit ();
		}

		protected override void Initialise()
		{
			base.Initialise ();

			if (m_ResearchItem != null)
			{
                float formRatio = m_ResearchItem.icon.rect.width / m_ResearchItem.icon.rect.height;
                // The longest side becomes 286 by default and the other side is scaled by the
                // aspect ratio, so a 100x50 icon has a ratio of 2 and is shown 286 by 143.
                float previewWidth = formRatio >= 1.0f ? m_MaxPreviewImageSize : m_MaxPreviewImageSize * formRatio;
                float previewHeight = formRatio < 1.0f ? m_MaxPreviewImageSize : m_MaxPreviewImageSize / formRatio;

                m_IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(previewWidth, previewHeight);

				m_IconImage.sprite = m_ResearchItem.icon;
			}
		}

		public override void OnOpenAnimationEnded()
		{
			// The sound waits for the end of the open animation rather than OnEnter, so it plays
			// only after the dialog is fully shown.
			base.OnOpenAnimationEnded ();

			AudioManager.PlaySound (SoundType.UI_ResearchComplete, false, 1.0f);
		}

		public ResearchItem researchItem
		{
			set
			{
				m_ResearchItem = value;
				Initialise();
			}
			get
			{
				return m_ResearchItem;
			}
		}
	}
}
