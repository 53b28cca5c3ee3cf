/*
 * Shows one booster's upgrade offer in the shop: its level as stars, the price of the next level
 * and what that level adds, and buys the upgrade with coins. Start loads the saved level and the
 * localized seconds label, then UpdateInfo redraws everything. A successful purchase updates
 * achievements, the booster level, analytics and the display, in that order. A failed spend opens
 * the not-enough-coins popup instead.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using DG.Tweening;
using UnityEngine.Events;
using AchievementsSuite;

public class UIBoosterShopBehaviour : MonoBehaviour 
{
	public Text SecAmountText;

    public BoosterType Type;
    /// <summary>
    /// Localization key for the label appended after the time gain of timed boosters.
    /// </summary>
    private const string SecKey = "SecKey";

    public Text PriceAmountText;
    public Button BuyButton;
    public GameObject[] StarsLevelGo;

    private int _level;
    /// <summary>
    /// Price of the next upgrade as last filled by FillPrice; it keeps its old value once the max
    /// level is reached, when the buy button is hidden.
    /// </summary>
    private int _price;

    private string _secLocalized;
	
    private void OnEnable()
    {
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
        BuyButton.onClick.AddListener(BuyButtonClicked);

    }

    private void OnDisable()
    {
        // The manager is checked here, unlike in OnEnable, because it may already be destroyed
        // when this object is disabled during teardown.
        if (LanguageManager.Instance != null) {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }

        BuyButton.onClick.RemoveListener(BuyButtonClicked);

    }

    private void Start()
    {
        _level = Singleton<SaveManager>.Instance.LoadBoosterLevel(Type);

        // Called directly because the event only fires on later language changes; a later change
        // updates _secLocalized, but the text on screen only picks it up on the next UpdateInfo.
        OnChangeLanguage(LanguageManager.Instance);

        UpdateInfo();
    }

    private void OnChangeLanguage(LanguageManager languageManager)
    {
        _secLocalized = languageManager.GetTextValue(SecKey);
    }

    private void BuyButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);

        // SpendCoins reports whether the coins were taken, and only then is the upgrade applied.
        if (Singleton<CoinsManager>.Instance.SpendCoins(_price))
        {
            // The achievement measurer is bumped before UpgradeLevel, and the level is re-read
            // from BoosterManager after it, so _level follows the manager rather than the saved
            // value loaded in Start.
            AddAchievementValue(Singleton<BoosterManager>.Instance.GetBooster(Type).Type);
            Singleton<BoosterManager>.Instance.UpgradeLevel(Type);
            _level = Singleton<BoosterManager>.Instance.GetBooster(Type).Level;
            SendAnalytics(Singleton<BoosterManager>.Instance.GetBooster(Type).Level);
            UpdateInfo();
        }
        else
        {
            Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.NotEnough, Config.CurrencyTypes.Coins, false);
        }
    }
    

    private void UpdateInfo()
    {
        ActivateStars();
        CheckLastLevel();
        FillPrice();
        FillAdditional();
    }

    private void CheckLastLevel()
    {
        // Once hidden at the max level, the button is not shown again by this class.
        if(_level >= Config.MaxBoosterLevel)
        {
            BuyButton.gameObject.SetActive(false);
        }
    }

    private void FillPrice()
    {
        // At the max level no new price is fetched, so PriceAmountText keeps the last price.
        if(_level >= Config.MaxBoosterLevel)
        {
            return;
        }

        _price = Singleton<BoosterManager>.Instance.GetUpgradePrice(Type);

        PriceAmountText.text = _price.ToString();
    }

    private void FillAdditional()
    {
        string additional = string.Empty;

        switch (Type)
        {
            case BoosterType.Life:
                int amount = Singleton<BoosterManager>.Instance.GetUpgradeLifeAmount();
                additional = "+" + amount;
                break;

            default:
                // Example: an upgrade time of 2.5 with a localized label "sec" gives "+2.5 sec",
                // while Life shows only a count such as "+1".
                float amountSec = Singleton<BoosterManager>.Instance.GetUpgradeTime(Type);
                additional = "+"+ amountSec + " "+_secLocalized;
                break;
        }

        SecAmountText.text = additional;
    }

    private void ActivateStars()
    {
        for (int i = 0; i < StarsLevelGo.Length; i++)
        {
            // Stars are lit up to and including index _level: level 2 lights stars 0, 1 and 2 and
            // turns off the rest.
            if(i <= _level)
            {
                StarsLevelGo[i].SetActive(true);
            }
            else
            {
                StarsLevelGo[i].SetActive(false);
            }
        }
    }

    private void SendAnalytics(int level)
    {
        DevToDev.CustomEventParams param = new DevToDev.CustomEventParams();

        param.AddParam("Booster", Type.ToString());
        param.AddParam("Level", level);

        Singleton<AnalyticsManager>.Instance.CustomEventWithParams("BoosterLevelUpgraded", param);
    }
    private void AddAchievementValue(BoosterType boosterType)
    {
        // Each listed booster type bumps its own measurer by one per bought level; any other type
        // changes nothing.
        switch (boosterType)
        {
            case BoosterType.Double:
                AchievementsSuiteManager.UpdateMeasurer(MeasurerType.DoubleBoosterLevel, 1);
                break;
            case BoosterType.GodMode:
                AchievementsSuiteManager.UpdateMeasurer(MeasurerType.GodModeBoosterLevel, 1);
                break;
            case BoosterType.Magnet:
                AchievementsSuiteManager.UpdateMeasurer(MeasurerType.MagnetBoosterLevel, 1);
                break;
            case BoosterType.Life:
                   AchievementsSuiteManager.UpdateMeasurer(MeasurerType.LifeBoosterLevel, 1);
                break;
        }
    }
}
