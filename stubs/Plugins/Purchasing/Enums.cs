// Stand-in for Unity IAP's enums (UnityEngine.Purchasing).
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP also has Subscription.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PaymentDeclined }
}
