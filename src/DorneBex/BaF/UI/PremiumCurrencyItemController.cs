using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

using DorneBex.BaF.Premium;
using DorneBex.BaF.Config;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
	// =================================================================================================
	// Child class for premium items - that handle ONLY the purchase of Premium items (currency)
	// =================================================================================================
	public class PremiumCurrencyItemController : AbstractShopItemController
    {
		// Properties ======================

		[SerializeField] private PremiumProductType m_ItemID;			// section related
		private PremiumCurrencyPackage m_Package;

		#region INIT

		/// <summary>
		/// Initialise UI controller according to current items data.
		/// </summary>
		protected override void Initialise()
		{
			m_Package = UnityIAPIntegration.Instance.GetPremiumCurrencyPackage( m_ItemID );

			if ( m_Package != null )
			{
				// set description and price label strings
				m_DescriptionLabel.text = MathUtils.GetNumberStringWithSeparators( m_Package.amount ) + " " + ScriptLocalization.Menu_Shop.Units;
				m_PriceLabel.text = m_Package.metaData.localizedPriceString;
			}
        }

		#endregion


		#region EVENT HANDLERS

		/// <summary>
		/// Starts purchasing.
		/// </summary>
		public override void OnClicked()
		{
			UnityIAPIntegration.Instance.PurchaseProduct( m_ItemID );
		}

		#endregion
	}
}
