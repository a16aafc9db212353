namespace CI.WSANative.IAPStore
{
    /// <summary>
    /// The current status of the product after the purchase.
    /// </summary>
    public enum WSAPurchaseResultStatus
    {
        // The customer already owns this product.
        AlreadyPurchased,

        // The purchase succeeded but the product requires fulfillment.
        NotFulfilled,

        // The purchase failed or was canceled by the user.
        NotPurchased,

        // The purchase succeeded and the product has already been fulfilled.
        Succeeded
    }
}
