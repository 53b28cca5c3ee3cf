/*
 * In-game pause menu. Enabling it saves the current coins and mangas and pauses the game under
 * this gameObject. Continue, Menu and Restart all close through the private Close, whose callback
 * first runs the chosen follow-up and then lifts the pause. Menu and Restart both stop the timer
 * and send an end-of-progression analytics event before they load a scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPausePopup : SlideFromDownPopup
{
    public Button ContinueButton;
    public Button MenuButton;
    public Button RestartButton;

    private void OnEnable()
    {
        ContinueButton.onClick.AddListener(ContinueButtonClicked);
        MenuButton.onClick.AddListener(MenuButtonClicked);
        RestartButton.onClick.AddListener(RestartButtonClicked);
        
        // Saving happens on every enable, so the balances are stored each time the menu opens.
        Singleton<SaveManager>.Instance.SaveCoins(Singleton<CoinsManager>.Instance.Coins.Value);
        Singleton<SaveManager>.Instance.SaveMangas(Singleton<MangaItemManager>.Instance.Mangas.Value);
        Singleton<PauseGameManager>.Instance.TogglePause(true, gameObject);
        
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ContinueButton.onClick.RemoveListener(ContinueButtonClicked);
        MenuButton.onClick.RemoveListener(MenuButtonClicked);
        RestartButton.onClick.RemoveListener(RestartButtonClicked);
    }

    private void ContinueButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Close();
        
        // Sound pausing is lifted right away, while the game pause is only lifted in Close's
        // callback once the popup has closed.
        Singleton<SoundManagerController>.Instance.PauseAllToggle(false);
    }

    private void MenuButtonClicked()
    {
        // The timer is stopped before SendAnalytics reads TimePassed, so the reported time does
        // not include the closing animation.
        Singleton<LogTimingManager>.Instance.StopTimer();
        SingletonNotPersistent<UITutorialBehaviour>.Instance.Deactivate();
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        SendAnalytics();
        Close(() =>
        {
            // The Menu scene is loaded before the UIMain screen is changed to Menu, and both
            // happen after the popup has finished closing.
            SceneManager.LoadScene("Menu");
            Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Menu);
        });
    }

    private void RestartButtonClicked()
    {
        Singleton<LogTimingManager>.Instance.StopTimer();
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        SendAnalytics();
        // The scene to reload is whatever SceneHandler.HandleVolumeScene returns.
        Close(() => { SceneManager.LoadScene(SceneHandler.HandleVolumeScene()); });
    }

    private void Close(Action onComplete = null)
    {
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.Pause, () =>
        {
            if (onComplete != null)
            {
                // The follow-up, such as a scene load, runs before the pause is lifted.
                onComplete();
            }
            Singleton<PauseGameManager>.Instance.TogglePause(false, gameObject); 
        });
    }

    private void SendAnalytics()
    {
        var resources = SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame;
        // The false flag marks the run as ended from the pause menu; the counts come from the
        // per-game resource totals in GameManager.
        Singleton<AnalyticsManager>.Instance.EndProgressionEvent(SingletonNotPersistent<MapManager>.Instance.CurrentMapStyle, false,
            resources.Deaths, resources.SpentManga, resources.Videos, resources.LivesUsed, (long)Singleton<LogTimingManager>.Instance.TimePassed,resources.EarnedManga, resources.EarnedCoins);
    }
}
