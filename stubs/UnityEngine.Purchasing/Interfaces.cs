// Stand-in for Unity IAP's listener, controller and extension interfaces (the store can't be reached here): what the game implements and what the stand-in store hands back to it.
using System;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Receives the store's answers: initialisation and the outcome of each purchase.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>
    /// The initialised store: its products and buying them.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>
    /// A store-specific subsystem.
    /// </summary>
    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    /// <summary>
    /// The Apple store's subsystem: restoring earlier purchases.
    /// </summary>
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
