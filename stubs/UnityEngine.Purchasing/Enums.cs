// Stand-in for Unity IAP's enums (the store can't be reached here): the members src and the stand-in store use.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        // No product was configured.
        NoProductsAvailable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        // The store knows no such product, or it can't be bought.
        ProductUnavailable,
        // The store didn't take the payment.
        PaymentDeclined
    }
}
