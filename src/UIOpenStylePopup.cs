/*
 * Offers to unlock a map style for manga. Open stores the style and the cost taken from Config and
 * shows the amount. Buy either spends the manga, saves the style as completed and refreshes the
 * pack screen, or closes and opens the NotEnough popup for manga.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIOpenStylePopup : SlideFromDownPopup
{
    public Text AmountText;
    public Button BuyButton;
    public Button CloseButton;

    private MapStyle _styleToOpen;
    private int _amount;
    
    private void OnEnable()
    {
        BuyButton.onClick.AddListener(BuyButtonClicked);
        CloseButton.onClick.AddListener(CloseButtonClicked);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        BuyButton.onClick.RemoveListener(BuyButtonClicked);
        CloseButton.onClick.RemoveListener(CloseButtonClicked);
    }

    private void BuyButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        // SpendMangas returns whether the spend went through, and that decides which branch runs.
        if (Singleton<MangaItemManager>.Instance.SpendMangas(_amount))
        {
            // The style's enum value is shifted down by one before saving, so an enum value of 3
            // is saved as 2, together with the pack type of the selected pack.
            Singleton<SaveManager>.Instance
                .SaveCompleteGameStyle((int) _styleToOpen - 1, Config.SelectedGameStylesPack.PackType);
            SingletonNotPersistent<UISelectPackScreen>.Instance.ActivateCompletedStyles();
            Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.OpenStyle);
        }
        else
        {
            // This popup closes before NotEnough opens; false is that popup's death flag, which
            // leaves its shop button visible.
            Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.OpenStyle);
            Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.NotEnough, Config.CurrencyTypes.Manga, false);
        }
    }

    private void CloseButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.OpenStyle);
    }

    public override void Open(object[] param)
    {
        // When the check fails, the method returns before base.Open, so nothing is opened.
        if (!(param[0] is MapStyle))
        {
            Debug.Log("param[0] is not MapStyle type");
            return;
        }

        _styleToOpen = (MapStyle) param[0];
        // The cost does not depend on which style is being opened.
        _amount = Config.GetCostToOpenStyle();

        AmountText.text = _amount.ToString();

        base.Open(param);
    }
}
