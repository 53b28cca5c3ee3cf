/*
 * Runs the in-game HUD: manga, coin and map-percent counters, the pause button, timed booster
 * indicators, the attack text popup and a fading win animation. OnEnable subscribes to the totals
 * and to BoosterManager events; OnDisable undoes that, hides the text popup and snaps the win
 * animation off. The percent counter depends on callers pairing SetSubscription with
 * DelSubscription for each MapPercentManager. The game pauses from the button or when the app goes
 * to the background.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
using UnityEngine.Events;
using System;


public class UIGameScreen : SingletonNotPersistent<UIGameScreen> 
{
	public UITextPopupBehaviour AttackTextPopupBehaviour;
	public Text MangaAmountText;
    public Text CoinAmountText;
    public Text PercentAmountText;
    public Image CoinImage;

    public Button PauseButton;

    public GameObject WinAnimationGo;
    public CanvasGroup WinAnimationCanvasGroup;

    public UIBoosterGameScreenBehaviour MagnetBoosterBehaviour;
    public UIBoosterGameScreenBehaviour DoubleBoosterBehaviour;
    public UIBoosterGameScreenBehaviour GodModeBoosterBehaviour;

    public Color CongratulationsColor;
    public Transform Transform;
    public float TimeToTickAddScore = 5f;

    private CompositeDisposable _subscriptions = new CompositeDisposable();
    
    private void Awake()
    {
        // Cached into the public field so other code can reach this screen's transform through it.
        Transform = gameObject.transform;
        }
    

    private void OnEnable()
    {
        Singleton<AnalyticsManager>.Instance.LogScreen("Game");
        PauseButton.onClick.AddListener(PauseButtonClicked);

        MangaAmountText.SubscribeToText(Singleton<MangaItemManager>.Instance.Mangas).AddTo(_subscriptions);
        CoinAmountText.SubscribeToText(Singleton<CoinsManager>.Instance.Coins).AddTo(_subscriptions);

        Singleton<BoosterManager>.Instance.OnBoosterActivated += OnBoosterActivated;
        Singleton<BoosterManager>.Instance.OnBoosterDeactivated += OnBoosterDeactivated;
    }

    private void OnDisable()
    {
        // Clear rather than Dispose keeps the container usable for the next OnEnable.
        _subscriptions.Clear();
        PauseButton.onClick.RemoveListener(PauseButtonClicked);
        Singleton<BoosterManager>.Instance.OnBoosterActivated -= OnBoosterActivated;
        Singleton<BoosterManager>.Instance.OnBoosterDeactivated -= OnBoosterDeactivated;

        // Leaving the screen hides any attack text and turns the win animation off at once,
        // without a fade.
        SingletonNotPersistent<UIGameScreen>.Instance.HideTextPopup();
        DisableWinAnimation(true);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Backgrounding pauses only when the pause popup is not already open, the player is alive
        // and no scene is loading, so no second pause popup opens and no pause lands over the
        // loading screen.
        if (pauseStatus && !Singleton<UIMain>.Instance.IsOpened(UIMain.Popup.Pause)
            && !SingletonNotPersistent<PlayerStatusBehaviour>.Instance.IsDead
            && !Singleton<UILoadingBehaviour>.Instance.Loading)
        {
            PauseGame();
        }
    }

    private void PauseButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        PauseGame();
    }
	
    public void PauseGame()
	{
        // The popup opens first, then all sound is paused.
        Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.Pause);
        Singleton<SoundManagerController>.Instance.PauseAllToggle(true);
	}

    public void OpenSaveMePopup()
    {
        Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.SaveMe);
    }

    public void ShowTextPopup(string text, Color color, bool isTimeBased = false)
	{
        AttackTextPopupBehaviour.Show(text, color, isTimeBased);
	}

	public void HideTextPopup()
	{
        AttackTextPopupBehaviour.Hide();
	}

    public  void EnableWinAnimation()
    {
        Debug.Log("EnableWinAnimation");
        // Alpha is zeroed before activation so the object starts fully transparent and fades in
        // over half a second.
        WinAnimationCanvasGroup.alpha = 0f;
        WinAnimationGo.SetActive(true);

        WinAnimationCanvasGroup.DOFade(1f, 0.5f);
    }

    public void DisableWinAnimation(bool fast)
    {
        if(fast)
        {
            // The zero-length fade and the direct alpha write make the group invisible at once,
            // together with the deactivation.
            WinAnimationCanvasGroup.DOFade(0f, 0f);
            WinAnimationGo.SetActive(false);
            WinAnimationCanvasGroup.alpha = 0f;
        }
        else
        {
            // The slow path deactivates the object only after the half-second fade has ended.
            WinAnimationCanvasGroup.DOFade(0f, 0.5f).OnComplete(() =>
                {
                    WinAnimationGo.SetActive(false);
                    WinAnimationCanvasGroup.alpha = 0f;
                });
        }
    }

    /// <summary>
    /// The caller must later call DelSubscription with the same manager; until then the manager
    /// keeps a handler that points at this screen.
    /// </summary>
    public void SetSubscription(MapPercentManager mapPercentManager)
    {
        mapPercentManager.OnUpdatePercent += OnUpdatePercent;
    }

    public void DelSubscription(MapPercentManager mapPercentManager)
    {
        mapPercentManager.OnUpdatePercent -= OnUpdatePercent;
    }

    private void OnBoosterActivated(Booster booster)
    {
        ShowBooster(booster.Type);
    }

    private void OnBoosterDeactivated(Booster booster)
    {
        HideBooster(booster.Type);
    }

    private void ShowBooster(BoosterType type)
    {
        // Each timed booster shows its own indicator for the duration from BoosterManager.GetTime.
        // Any other type, such as Life, has no indicator and is ignored here and in HideBooster.
        float time = 0;
        switch (type)
        {
            case BoosterType.Double:
                time = Singleton<BoosterManager>.Instance.GetTime(type);
                DoubleBoosterBehaviour.Show(time);
                break;
            case BoosterType.GodMode:
                time = Singleton<BoosterManager>.Instance.GetTime(type);
                GodModeBoosterBehaviour.Show(time);
                break;
            case BoosterType.Magnet:
                time = Singleton<BoosterManager>.Instance.GetTime(type);
                MagnetBoosterBehaviour.Show(time);
                break;
        }
    }

    private void HideBooster(BoosterType type)
    {
        switch (type)
        {
            case BoosterType.Double:
                DoubleBoosterBehaviour.Hide();
                break;
            case BoosterType.GodMode:
                GodModeBoosterBehaviour.Hide();
                break;
            case BoosterType.Magnet:
                MagnetBoosterBehaviour.Hide();
                break;
        }
    }

    private void OnUpdatePercent(int percent)
    {
        // The text shows the number alone, without a percent sign.
        PercentAmountText.text = percent.ToString();
    }
}
