/*
 * Shows one coin pack in the shop and starts its purchase. Awake writes the price and the coin
 * amount from the Config tables for PackType. The buy button, wired only while enabled, plays a
 * click, logs an analytics event and asks IAPStoreManager to buy the pack. The coins themselves
 * are granted by UIShopBehaviour when the store reports the purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICoinPackBehaviour : MonoBehaviour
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
        eventParams.AddParam("CoinsPack", PackType.ToString());

        Singleton<AnalyticsManager>.Instance.CustomEventWithParams("BuyCoinsButtonClicked", eventParams);


        // Only Pack1 to Pack3 start a purchase; any other PackType gets just the sound and the
        // event.
        switch (PackType)
        {
            case IAPStoreManager.PackType.Pack1:
                Singleton<IAPStoreManager>.Instance.BuyConsumable(Config.CurrencyTypes.Coins, IAPStoreManager.PackType.Pack1);
                break;

            case IAPStoreManager.PackType.Pack2:
                Singleton<IAPStoreManager>.Instance.BuyConsumable(Config.CurrencyTypes.Coins, IAPStoreManager.PackType.Pack2);
                break;

            case IAPStoreManager.PackType.Pack3:
                Singleton<IAPStoreManager>.Instance.BuyConsumable(Config.CurrencyTypes.Coins, IAPStoreManager.PackType.Pack3);
                break;
        }
    }

    private void FillPriceInButtons()
    {
        float currentPrice = Config.CoinsPackPrices[this.PackType];

        var buyButtonText = this.BuyButton.GetComponentInChildren<Text>();

        // A price of 0.99 is shown as "0.99 $".
        buyButtonText.text = currentPrice + " $";
    }

    private void FillAmountInTitle()
    {
        float packAmount = Config.CoinsPackAmount[this.PackType];

        // An amount of 500 is shown as "500 Coins".
        TitleText.text = packAmount + " Coins";
    }
}
