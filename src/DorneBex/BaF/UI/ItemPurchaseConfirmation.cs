/*
 * Purchase confirmation for a premium item package. Assigning itemData stores the package and
 * reruns Initialise, which fills the price and amount labels and sizes the icon to fit a square
 * preview box.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.BaF.Config;
using DorneBex.BaF.Persistence;


namespace DorneBex.BaF.UI
{
	public class ItemPurchaseConfirmation : ModalDialog 
	{
		[SerializeField]
		private Text           m_PriceLabel;
		[SerializeField]
		private Text		   m_AmountLabel;
		[SerializeField]
		private Image          m_IconImage;

		private PremiumItemPackage    m_ItemData;

        [SerializeField]
        private float           m_MaxPreviewImageSize = 139.0f;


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

			if (m_ItemData != null)
			{
				m_PriceLabel.text = m_ItemData.price.ToString ();

                float formRatio = m_ItemData.icon.rect.width / m_ItemData.icon.rect.height;
                // The longer side of the icon becomes m_MaxPreviewImageSize and the other side
                // keeps the aspect ratio. A 200x100 sprite has a ratio of 2, so it is shown 139
                // wide and 69.5 high; a 100x200 sprite is shown 69.5 wide and 139 high.
                float previewWidth = formRatio >= 1.0f ? m_MaxPreviewImageSize : m_MaxPreviewImageSize * formRatio;
                float previewHeight = formRatio < 1.0f ? m_MaxPreviewImageSize : m_MaxPreviewImageSize / formRatio;

				m_IconImage.sprite = m_ItemData.icon;
                m_IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(previewWidth, previewHeight);
				// The amount gets an x suffix, so 5 is shown as 5x.
				m_AmountLabel.text = m_ItemData.amount.ToString () + "x";
			}
		}

		public PremiumItemPackage itemData
		{
			// Setting the package refreshes the dialog at once; while the package is null,
			// Initialise only runs the base setup.
			set
			{
				m_ItemData = value;
				Initialise();
			}
			get
			{
				return m_ItemData;
			}
		}
	}
}
