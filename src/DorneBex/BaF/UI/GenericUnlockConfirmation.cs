/*
 * Confirmation dialog that shows a message and a price supplied by the caller. The public
 * Initialise first runs the base dialog setup, then fills the inherited message label and the
 * price label.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.BaF;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;

using DorneBex.Utils;


namespace DorneBex.BaF.UI
{
	public class GenericUnlockConfirmation : ModalDialog
	{
		[SerializeField]
		private Text         m_PriceLabel;
		[SerializeField]
		private Text         m_TimeLabel;
		[SerializeField]
		private Image        m_IconImage;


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
		}

		public void Initialise(string in_Message, int in_Price)
		{
			Initialise ();

			m_MessageLabel.text = in_Message;
			// The price is shown with digit-group separators added by MathUtils.
			m_PriceLabel.text = MathUtils.GetNumberStringWithSeparators(in_Price);
		}
	}
}
