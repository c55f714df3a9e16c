// Stand-in for the Unity IAP package: the listener, controller and extension interfaces.
using System;

namespace UnityEngine.Purchasing
{
    /// <summary>The game's side of the store: told about start-up and every purchase outcome.</summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>The started store: its products and the way to buy one.</summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>Gives the platform-specific store extensions.</summary>
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    /// <summary>Marker of a platform-specific store extension.</summary>
    public interface IStoreExtension
    {
    }

    /// <summary>Apple store extras.</summary>
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>A store module handed to ConfigurationBuilder.Instance.</summary>
    public interface IPurchasingModule
    {
    }
}
