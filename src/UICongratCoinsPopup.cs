/*
 * Shows the coin amount passed as the first Open parameter and pauses the game while the popup is
 * enabled. It lifts the pause with the same gameObject when the popup is disabled, and its close
 * button only asks UIMain to close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICongratCoinsPopup : SlideFromDownPopup
{
    public Text CoinAmountText;
    public Button CloseButton;
    
    private void OnEnable()
    {
        Singleton<PauseGameManager>.Instance.TogglePause(true, gameObject);
        CloseButton.onClick.AddListener(CloseButtonClicked);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Singleton<PauseGameManager>.Instance.TogglePause(false, gameObject);
        CloseButton.onClick.RemoveListener(CloseButtonClicked);
    }

    private void CloseButtonClicked()
    {
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.CongratsCoins);
    }

    public override void Open(object[] param)
    {
        // Any object is accepted and shown through ToString; an empty param array throws here.
        CoinAmountText.text = param[0].ToString() ;
        base.Open(param);
    }
}
