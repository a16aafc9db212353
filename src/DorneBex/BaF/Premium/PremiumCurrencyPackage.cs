/*
 * Describes a purchasable currency package by product type, price and amount, plus Unity IAP
 * ProductMetadata for store details.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace DorneBex.BaF.Premium
{
    [System.Serializable]
	public class PremiumCurrencyPackage
	{
        public PremiumProductType id;
        public float price;
        public int amount;
        
        public ProductMetadata metaData;

		/// <summary>
		/// Leaves every field at its default. The other constructor sets id, price and amount but
		/// not metaData.
		/// </summary>
		public PremiumCurrencyPackage()
		{}

        public PremiumCurrencyPackage(PremiumProductType in_ID, float in_Price, int in_Amount)
        {
            id = in_ID;
            price = in_Price;
            amount = in_Amount;
        }
	}
}
