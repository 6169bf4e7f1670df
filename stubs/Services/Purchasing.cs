// Stand-in for UnityEngine.Purchasing (Unity IAP) and UnityEngine.Analytics: the types src names; no store is connected, so nothing is ever bought.
namespace UnityEngine.Purchasing
{
    public class Product { }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }
}

namespace UnityEngine.Analytics
{
    // src imports this namespace and uses nothing from it.
    internal static class AnalyticsPlaceholder { }
}
