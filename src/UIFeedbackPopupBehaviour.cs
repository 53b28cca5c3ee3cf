/*
 * Drives the feedback prompt's three buttons, all of which end by closing the Feedback popup
 * through UIMain. Email Us also opens the email action of SocialManager first. Not Now and Close
 * behave the same way: they play the click sound and close.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFeedbackPopupBehaviour : MonoBehaviour
{
    public Button EmailUsButton;
    public Button NotNowButton;
    public Button CloseButton;

    private void OnEnable()
    {
        EmailUsButton.onClick.AddListener(EmailUsButtonClicked);
        NotNowButton.onClick.AddListener(NotNowButtonClicked);
        CloseButton.onClick.AddListener(CloseButtonClicked);
    }

    /// <summary>
    /// Removing the listeners that OnEnable added keeps each button from gaining a second copy of
    /// its handler every time the popup is re-enabled.
    /// </summary>
    private void OnDisable()
    {
        EmailUsButton.onClick.RemoveListener(EmailUsButtonClicked);
        NotNowButton.onClick.RemoveListener(NotNowButtonClicked);
        CloseButton.onClick.RemoveListener(CloseButtonClicked);
    }

    private void EmailUsButtonClicked()
    {
        // The email action runs before the click sound and before the popup closes.
        Singleton<SocialManager>.Instance.SendEmail();
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.Feedback);
    }

    private void NotNowButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.Feedback);
    }

    private void CloseButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.Feedback);
    }
}
