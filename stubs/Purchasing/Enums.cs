// Stand-in for the Unity IAP package: the enums of product kinds, purchase results and failure reasons.
namespace UnityEngine.Purchasing
{
    /// <summary>Whether a product can be bought again.</summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>What the listener says it did with a purchase.</summary>
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    /// <summary>Why the store could not start.</summary>
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    /// <summary>Why a purchase did not go through.</summary>
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }
}
