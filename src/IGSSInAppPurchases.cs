/// <summary>
/// Listener that PELDERIXInAppPurchases tells how a purchase ended, by product ID.
/// </summary>
public interface IGSSInAppPurchases
{
    void PurchaseSuccessful(string Id);
    void PurchaseFailed(string Id);
}
