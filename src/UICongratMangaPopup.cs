/*
 * Shows a manga reward amount and pauses the game while the popup is enabled. A flying manga image
 * fades in when the popup opens and fades out when it hides.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UICongratMangaPopup : SlideFromDownPopup
{
    /// <summary>
    /// Seconds for each fade, used for both fading in and fading out.
    /// </summary>
    private const float TimeToFadeFlyManga = 0.5f;

    public Image FlyMangaImage;
    public Text MangaAmountText;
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
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.CongratsManga);
    }

    public override void Open(object[] param)
    {
        MangaAmountText.text = param[0].ToString();
        // SetUpdate(true) puts the DOTween tween on unscaled time, so a zero time scale does not
        // freeze the fade.
        FlyMangaImage.DOFade(1, TimeToFadeFlyManga).SetUpdate(true);
        base.Open(param);
    }

    public override void Hide(Action onComplete = null)
    {
        // The fade-out is started and base.Hide is called straight after it, so the two run at the
        // same time rather than one after the other.
        FlyMangaImage.DOFade(0, TimeToFadeFlyManga).SetUpdate(true);
        base.Hide(onComplete);
    }
}
