/*
 * Runs the shop screen, which has three tabs for boosters, coins and manga, and grants the rewards
 * of finished store purchases. OnEnable fills the balances, binds them to their texts through
 * UniRx, wires the toggles and the close button, and subscribes to the store's purchase events and
 * to completed achievements. OnDisable undoes all of it. A purchase event adds the pack's amount
 * from Config, reports it to analytics and opens a congratulation popup, so these handlers grant
 * rewards only while the shop is enabled.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class UIShopBehaviour : SingletonNotPersistent<UIShopBehaviour>
{
    public enum TabType
    {
        Boosters,
        Coins,
        Manga
    }

    public GameObject BoostersContainerGo;
    public GameObject CoinsContainerGo;
    public GameObject MangaContainerGo;
    public GameObject BoostersHeaderGo;
    public GameObject CoinsHeaderGo;
    public GameObject MangaHeaderGo;

    public Toggle BoostersToggle;
    public Toggle CoinsToggle;
    public Toggle MangaToggle;

    public Text CoinsInfoText;
    public Text MangasInfoText;

    public Button LeftArrow;
    public Button RightArrow;

    public Button CloseButton;

    /// <summary>
    /// Holds the balance text bindings; cleared on disable and reused on the next enable.
    /// </summary>
    private CompositeDisposable _subscriptions = new CompositeDisposable();

    void OnEnable()
    {
        Singleton<AnalyticsManager>.Instance.LogScreen("Shop");

        // Sets the texts at once; the subscriptions below keep them current afterwards.
        FillCoinsAmount();
        FillMangaAmount();

        CloseButton.onClick.AddListener(CloseButtonClicked);

        BoostersToggle.onValueChanged.AddListener(BoostersToggleValueChanged);
        CoinsToggle.onValueChanged.AddListener(CoinsToggleValueChanged);        
        MangaToggle.onValueChanged.AddListener(MangaToggleValueChanged);

        // These subscriptions are disposed in OnDisable, so each enable adds them once.
        Singleton<CoinsManager>.Instance.Coins.SubscribeToText(CoinsInfoText).AddTo(_subscriptions);
        Singleton<MangaItemManager>.Instance.Mangas.SubscribeToText(MangasInfoText).AddTo(_subscriptions);

        Singleton<IAPStoreManager>.Instance.OnCoinsPackPurchased += OnCoinsPackPurchased;
        Singleton<IAPStoreManager>.Instance.OnMangaPackPurchased += OnMangaPackPurchased;

        AchievementsSuite.AchievementsSuiteManager.OnAchievementCompleted += AchievementsSuiteManager_OnAchievementCompleted;
    }

    void OnDisable()
    {
        // Clear disposes the bindings but keeps the container usable for the next enable, which
        // Dispose would not.
        _subscriptions.Clear();
        CloseButton.onClick.RemoveListener(CloseButtonClicked);

        BoostersToggle.onValueChanged.RemoveListener(BoostersToggleValueChanged);
        CoinsToggle.onValueChanged.RemoveListener(CoinsToggleValueChanged);        
        MangaToggle.onValueChanged.RemoveListener(MangaToggleValueChanged);

        Singleton<IAPStoreManager>.Instance.OnCoinsPackPurchased -= OnCoinsPackPurchased;
        Singleton<IAPStoreManager>.Instance.OnMangaPackPurchased -= OnMangaPackPurchased;

        AchievementsSuite.AchievementsSuiteManager.OnAchievementCompleted -= AchievementsSuiteManager_OnAchievementCompleted;
    }

    public void Init(object[] param = null)
    {
        // Without a parameter the current tab stays as it is; otherwise param[0] must hold a
        // TabType.
        if (param == null || param.Length == 0) return;

        TabType tabType = (TabType)param[0];

        OpenTab(tabType);
    }

    private void CoinsToggleValueChanged(bool isOn)
    {
        // Only the toggle that turns on acts; the false sent by the toggle switched off is
        // ignored.
        if (isOn)
        {
            OpenTab(TabType.Coins);
        }
    }

    private void BoostersToggleValueChanged(bool isOn)
    {
        if (isOn)
        {
            OpenTab(TabType.Boosters);
        }
    }

    private void MangaToggleValueChanged(bool isOn)
    {
        if (isOn)
        {
            OpenTab(TabType.Manga);
        }
    }

    private void CloseButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);

        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Menu);
    }

    public void OpenTab(TabType tabType)
    {
        BoostersHeaderGo.SetActive(tabType == TabType.Boosters);
        BoostersContainerGo.SetActive(tabType == TabType.Boosters);

        CoinsContainerGo.SetActive(tabType == TabType.Coins);
        CoinsHeaderGo.SetActive(tabType == TabType.Coins);

        MangaContainerGo.SetActive(tabType == TabType.Manga);
        MangaHeaderGo.SetActive(tabType == TabType.Manga);

        // Setting isOn can call the toggle handlers back. They react only to true and reopen the
        // same tab, and a Toggle raises no event when its value does not change, so this settles
        // after one round.
        CoinsToggle.isOn = tabType == TabType.Coins;
        BoostersToggle.isOn = tabType == TabType.Boosters;
        MangaToggle.isOn = tabType == TabType.Manga;

        // The arrows are shown only on the Boosters tab.
        LeftArrow.gameObject.SetActive(tabType == TabType.Boosters);
        RightArrow.gameObject.SetActive(tabType == TabType.Boosters);
    }

    private void OnCoinsPackPurchased(PurchaseInfo purchaseInfo)
    {
        // The pack comes from the purchase info, not from the open tab, so a coin pack is granted
        // whichever tab is showing.
        int aCoinsPackAmount = Config.CoinsPackAmount[purchaseInfo.PackType];
        Singleton<CoinsManager>.Instance.AddCoins(aCoinsPackAmount);

        Singleton<AnalyticsManager>.Instance.CurrencyAdded(aCoinsPackAmount, AnalyticsManager.CurrencyType.Coins, DevToDev.AccrualType.Purchased); 

        // The price is cast to int before reporting, so a price of 4.99 is sent as 4; the currency
        // is always reported as USD.
        Singleton<AnalyticsManager>.Instance.InAppPurchase(
            purchaseInfo.Args.purchasedProduct.definition.storeSpecificId,
            purchaseInfo.PackType.ToString(),
            aCoinsPackAmount,
            (int)Config.CoinsPackPrices[purchaseInfo.PackType],
            "USD"
            );

        // The amount reaches the popup as the first element of its parameter array.
        Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.CongratsCoins, new object[] { aCoinsPackAmount });
    }

    private void OnMangaPackPurchased(PurchaseInfo purchaseInfo)
    {
        int aMangaPackAmount = Config.MangaPackAmount[purchaseInfo.PackType];
        // Follows the same steps as OnCoinsPackPurchased, with manga amounts and prices.
        Singleton<MangaItemManager>.Instance.AddMangas(aMangaPackAmount);

        Singleton<AnalyticsManager>.Instance.CurrencyAdded(aMangaPackAmount, AnalyticsManager.CurrencyType.Manga, DevToDev.AccrualType.Purchased);

        Singleton<AnalyticsManager>.Instance.InAppPurchase(
            purchaseInfo.Args.purchasedProduct.definition.storeSpecificId,
            purchaseInfo.PackType.ToString(),
            aMangaPackAmount,
            (int)Config.MangaPackPrices[purchaseInfo.PackType],
            "USD"
            );

        Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.CongratsManga, new object[] { aMangaPackAmount });
    }

    public void FillMangaAmount()
    {
        // Public so other code can refresh the text; OnEnable calls both fill methods before
        // binding.
        MangasInfoText.text = Singleton<MangaItemManager>.Instance.Mangas.ToString();
    }

    public void FillCoinsAmount()
    {
        CoinsInfoText.text = Singleton<CoinsManager>.Instance.Coins.ToString();
    }

    private void AchievementsSuiteManager_OnAchievementCompleted(AchievementsSuite.Achievement achievement)
    {
        // The popup opens only when completed achievements exist, and it receives every completed
        // but not taken achievement, not just the one reported.
        if (AchievementsSuite.AchievementsSuiteManager.HasCompletedAchievements())
        {
            Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.AchievementCompleted, new object[] { AchievementsSuite.AchievementsSuiteManager.GetCompletedNotTakenAchievements() });
        }
    }
}
