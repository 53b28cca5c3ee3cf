/*
 * Shows one manga pack in the shop and starts its purchase. Awake fills the price and manga amount
 * from the Config tables for PackType. A click, handled only while enabled, plays a sound, sends
 * an analytics event naming the pack and asks IAPStoreManager for a manga purchase.
 * UIShopBehaviour adds the manga once the store reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMangaPackBehaviour : MonoBehaviour
{
    public IAPStoreManager.PackType PackType;
    public GameObject LightBackgroundGo;
    public GameObject PackImageGo;
    public Text TitleText;
    public Button BuyButton;

    void OnEnable()
    {
        BuyButton.onClick.AddListener(BuyButtonClicked);
    }

    void OnDisable()
    {
        BuyButton.onClick.RemoveListener(BuyButtonClicked);
    }

    void Awake()
    {
        FillPriceInButtons();
        FillAmountInTitle();
    }

    private void BuyButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);

        var eventParams = new DevToDev.CustomEventParams();
        eventParams.AddParam("MangaPack", PackType.ToString());

        Singleton<AnalyticsManager>.Instance.CustomEventWithParams("BuyMangaButtonClicked", eventParams);

        // Only Pack1, Pack2 and Pack3 lead to a purchase; for other values the click only plays
        // the sound and logs the event.
        switch (PackType)
        {
            case IAPStoreManager.PackType.Pack1:
                Singleton<IAPStoreManager>.Instance.BuyConsumable(Config.CurrencyTypes.Manga, IAPStoreManager.PackType.Pack1);
                break;

            case IAPStoreManager.PackType.Pack2:
                Singleton<IAPStoreManager>.Instance.BuyConsumable(Config.CurrencyTypes.Manga, IAPStoreManager.PackType.Pack2);
                break;

            case IAPStoreManager.PackType.Pack3:
                Singleton<IAPStoreManager>.Instance.BuyConsumable(Config.CurrencyTypes.Manga, IAPStoreManager.PackType.Pack3);
                break;
        }
    }

    private void FillPriceInButtons()
    {
        float currentPrice = Config.MangaPackPrices[this.PackType];

        var buyButtonText = this.BuyButton.GetComponentInChildren<Text>();

        // The float price is appended to " $", so 2.99 reads "2.99 $".
        buyButtonText.text = currentPrice + " $";
    }

    private void FillAmountInTitle()
    {
        float packAmount = Config.MangaPackAmount[this.PackType];

        // An amount of 100 reads "100 Manga".
        TitleText.text = packAmount + " Manga";
    }
}
