/*
 * Registers every coin and manga pack product as consumable on Awake and starts Unity IAP with
 * itself as the listener. OnInitialized stores the controller that BuyConsumable uses, so a
 * purchase can start only after initialization succeeds. Completed purchases come back in
 * ProcessPurchase, which finds the pack by product id and raises the coin or manga event.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the coin and manga packs of Config through the store; a paid purchase is announced by
/// currency with its pack.
/// </summary>
public class IAPStoreManager : Singleton<IAPStoreManager>, IStoreListener
{
    public enum PackType
    {
        Pack1,
        Pack2,
        Pack3
    }

    public Action<PurchaseInfo> OnCoinsPackPurchased = delegate { };
    public Action<PurchaseInfo> OnMangaPackPurchased = delegate { };

    private IStoreController _storeController;

    protected override bool Awake()
    {
        // Store setup runs only when the base Awake returns true.
        if (!base.Awake())
            return false;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var productId in Config.CoinsPackProductIds.Values)
            builder.AddProduct(productId, ProductType.Consumable);
        foreach (var productId in Config.MangaPackProductIds.Values)
            builder.AddProduct(productId, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
        return true;
    }

    public void BuyConsumable(Config.CurrencyTypes currency, PackType pack)
    {
        // The currency picks the id table and the pack picks the id; Manga with Pack2, for
        // example, gives manga_pack_2.
        var productIds = currency == Config.CurrencyTypes.Coins ? Config.CoinsPackProductIds : Config.MangaPackProductIds;
        _storeController.InitiatePurchase(productIds[pack]);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var productId = e.purchasedProduct.definition.id;
        foreach (var pair in Config.CoinsPackProductIds)
        {
            if (pair.Value == productId)
                OnCoinsPackPurchased(new PurchaseInfo { Args = e, PackType = pair.Key });
        }
        foreach (var pair in Config.MangaPackProductIds)
        {
            if (pair.Value == productId)
                OnMangaPackPurchased(new PurchaseInfo { Args = e, PackType = pair.Key });
        }
        // Complete tells the store the purchase is finished at once; an unknown id raises no event
        // but is still completed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
    }
}
