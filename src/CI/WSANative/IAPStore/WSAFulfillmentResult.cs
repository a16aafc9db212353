namespace CI.WSANative.IAPStore
{
    /// <summary>
    /// Specifies the result when a durable or an application license has been fulfilled.
    /// </summary>
    public enum WSAFulfillmentResult
    {
        // There are no following purchases associated with the specified productId.
        NothingToFulfill,

        // A following purchase is pending for the specified productId.
        PurchasePending,

        // The following purchase, for the specified productId, was reverted.
        PurchaseReverted,

        // The web store server returned an error during the following purchase.
        ServerError,

        // The following purchase was successfully completed.
        Succeeded
    }
}
