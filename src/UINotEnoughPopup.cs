/*
 * Tells the player that a currency is short and can send them to the matching shop tab. Open reads
 * the currency type and a death flag, then sets the title from the localized keys and decides
 * whether the shop button is shown. The shop button changes the UIMain screen to the Shop and then
 * closes this popup.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UINotEnoughPopup : SlideFromDownPopup
{
    public Text TitleText;
    public Button OpenShopButton;
    public Button CloseButton;

    private Config.CurrencyTypes _currencyType;
    private bool _isDeath;
    /// <summary>
    /// Keys read once in Awake: index 0 is the Coins title and index 1 is the Manga title.
    /// </summary>
    private List<string> _localizedKeys;

    protected override void Awake()
    {
        base.Awake();
        _localizedKeys = GetComponent<LocalizedKeyUtil>().LocalizedKeys;
    }

    private void OnEnable()
    {
        OpenShopButton.onClick.AddListener(OpenShopButtonClicked);
        CloseButton.onClick.AddListener(CloseButtonClicked);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OpenShopButton.onClick.RemoveListener(OpenShopButtonClicked);
        CloseButton.onClick.RemoveListener(CloseButtonClicked);
    }

    private void OpenShopButtonClicked()
    {
        if (_currencyType == Config.CurrencyTypes.Manga)
        {
            // Only Manga opens the Manga tab; every other currency type falls through to the Coins
            // tab.
            Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Shop, UIShopBehaviour.TabType.Manga);
        }
        else
        {
            Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Shop, UIShopBehaviour.TabType.Coins);
        }

        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.NotEnough);
    }

    private void CloseButtonClicked()
    {
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.NotEnough);
    }

    public override void Open(object[] param)
    {
        // Both parameters are unboxed, so param[0] must be a CurrencyTypes and param[1] a bool, in
        // that order.
        _currencyType = (Config.CurrencyTypes) param[0];
        _isDeath = (bool) param[1];

        HandleTitleText();
        HandleButton();

        base.Open(param);
    }

    private void HandleTitleText()
    {
        switch (_currencyType)
        {
            case Config.CurrencyTypes.Coins:
                // Currency types other than Coins and Manga leave the title text as it was.
                TitleText.text = LanguageManager.Instance.GetTextValue(_localizedKeys[0]);
                break;
            case Config.CurrencyTypes.Manga:
                TitleText.text = LanguageManager.Instance.GetTextValue(_localizedKeys[1]);
                break;
        }
    }

    private void HandleButton()
    {
        // When the flag is true the shop button is hidden, so only Close is left; OpenStylePopup
        // passes false, so the button stays visible there.
        if (_isDeath)
        {
            OpenShopButton.gameObject.SetActive(false);
        }
        else
        {
            OpenShopButton.gameObject.SetActive(true);
        }
    }
}
