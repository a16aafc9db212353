/*
 * Confirmation for skipping running research. Setting remainingResearchTime stores the seconds
 * left and reruns Initialise, which asks PremiumPurchaseManager for the matching skip price and
 * shows it.
 */
using UnityEngine;

using UnityEngine.UI;

using DorneBex.BaF;
using DorneBex.BaF.Premium;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.UI;


namespace DorneBex.BaF.UI
{
	public class SkipResearchConfirmation : ModalDialog 
	{
		[SerializeField]
		private Text           m_PriceLabel;

		private int            m_RemainingResearchTime;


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

			// The price is recomputed from the stored time on every Initialise, so it always
			// reflects the last value assigned.
			m_PriceLabel.text = PremiumPurchaseManager.GetResearchSkipPrice (m_RemainingResearchTime).ToString ();
		}

		public int remainingResearchTime
		{
			set
			{
				m_RemainingResearchTime = value;
				Initialise();
			}
			get
			{
				return m_RemainingResearchTime;
			}
		}
	}
}
