/*
 * Pairs a Unity IAP purchase event with the pack type it belongs to.
 */
using UnityEngine.Purchasing;

public class PurchaseInfo
{
    public PurchaseEventArgs Args;
    public IAPStoreManager.PackType PackType;
}
