/*
 * Runs the popup that lets the player continue after dying, by paying manga or watching a rewarded
 * ad, or else close and go to the dead screen. OnEnable pauses the game with this popup's object,
 * starts a real-time countdown and wires the buttons. A paid continue, the video button and the
 * close button each stop the countdown first, so the timeout cannot act as well. The timeout, the
 * close button and a skipped or failed ad all end in OpenDeadPanel. OnDisable unwires the buttons
 * and restores the buy area.
 */
using DG.Tweening;    
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UISaveMePopup : SlideFromDownPopup
{
    public UnityEngine.UI.Text AmountToContinueText;
    public UnityEngine.UI.Text TimerAmountText;
    public UnityEngine.UI.Button WatchVideoAndContinueButton;
    public UnityEngine.UI.Button BuyAndContinueButton;
    public UnityEngine.UI.Button CloseButton;
    public CanvasGroup CloseButtonCanvasGr;

    public GameObject[] BuyContinueTextGos;
    public GameObject NotEnoughTextGo;

    /// <summary>
    /// Manga price of continuing, set on each enable by UpdateAmountToContinue.
    /// </summary>
    private int _amountToContinue;
    /// <summary>
    /// Handle of the running countdown, kept so a button can stop it; it is null once stopped.
    /// </summary>
    private Coroutine _waitForRealTimeCoroutine;

    protected override void Awake()
    {
        base.Awake();

        DisableCloseButton();
    }   

    private void OnEnable()
    {
        Singleton<AnalyticsManager>.Instance.LogScreen("SaveMe");

        // Shows the full time at once, before the countdown's first frame updates it.
        TimerAmountText.text = Config.TimeToChooseSaveMe.ToString();

        UpdateAmountToContinue();

        _waitForRealTimeCoroutine = StartCoroutine(_WaitForRealTime(Config.TimeToChooseSaveMe));

        WatchVideoAndContinueButton.onClick.AddListener(WatchVideoAndContinueButtonClicked);
        BuyAndContinueButton.onClick.AddListener(BuyAndContinueButtonClicked);
        CloseButton.onClick.AddListener(CloseButtonClicked);

        // The video option is offered only if a rewarded ad is ready when the popup opens;
        // readiness is not checked again later.
        WatchVideoAndContinueButton.gameObject.SetActive(Singleton<AdsManager>.Instance.IsReadyRewardedAd());

        if (!Singleton<AdsManager>.Instance.IsReadyRewardedAd())
        {
            Singleton<AnalyticsManager>.Instance.CustomEvent("NoMoreVideoAdsToContinueGame");
        }

        // The close button appears only after 1.5 seconds, which gives the continue options the
        // first moment on screen, unless the popup has closed by then.
        Singleton<OtherUtils>.Instance.WaitForSeconds(1.5f, () =>
        {
            if (gameObject.activeInHierarchy)
                EnableCloseButton();
        }, true);

        // Pauses with this popup's object; HandleContinueGame unpauses with the same object when
        // the player continues.
        Singleton<PauseGameManager>.Instance.TogglePause(true, this.gameObject);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        WatchVideoAndContinueButton.onClick.RemoveListener(WatchVideoAndContinueButtonClicked);
        BuyAndContinueButton.onClick.RemoveListener(BuyAndContinueButtonClicked);
        CloseButton.onClick.RemoveListener(CloseButtonClicked);

        // Resets the close button and the buy area, including a not-enough error state, so the
        // next opening starts with the close button hidden and the default button sprite.
        DisableCloseButton();

        ToggleBuyContinueGosState(true);
        ToggleNotEnoughTextState(false);
        ToggleBuyButtonState(false);
    }

    public IEnumerator<float> _WaitForRealTime(float delay)
    {
        // Counts on realtimeSinceStartup, so the countdown keeps running while the game is paused.
        float pauseEndTime = Time.realtimeSinceStartup + delay;
        // The loop stops one second before the end, so the shown value never reaches 0 before the
        // popup closes.
        while (Time.realtimeSinceStartup < pauseEndTime - 1)
        {
            float timePassed = Time.realtimeSinceStartup - pauseEndTime;
            // This reduces to pauseEndTime minus now, the seconds left. With delay 10 started at
            // time 100, at time 103 timePassed is -7 and the text shows 7; "0" formatting rounds,
            // so 6.6 shows 7.
            float timeToClosePopup = delay - timePassed - delay;

            TimerAmountText.text = timeToClosePopup.ToString("0");

            // Yields once per frame.
            yield return 0;
        }

        // Reached only on timeout; a stopped coroutine never gets here.
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.SaveMe);
        OpenDeadPanel();
    }

    private void StopWaitForRealTime()
    {
        if (_waitForRealTimeCoroutine != null)
        {
            StopCoroutine(_waitForRealTimeCoroutine);
            _waitForRealTimeCoroutine = null;
        }
    }

    private void BuyAndContinueButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);

        // SpendMangas reports whether the spend happened, and the continue goes ahead only when it
        // did.
        bool isManagSpendedSuccessfully = Singleton<MangaItemManager>.Instance.SpendMangas(_amountToContinue);

        if (isManagSpendedSuccessfully)
        {
            // The countdown is stopped before closing, so the timeout cannot open the dead screen
            // after the player has paid.
            StopWaitForRealTime();

            HandleContinueGame();

            // Counts the spend for the end-of-game analytics that OpenDeadPanel sends.
            SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame.SpentManga += _amountToContinue;
        }
        else
        {
            // Not enough manga: the popup stays open with the countdown still running, the price
            // text is swapped for the not-enough message and the button gets the error sprite.
            ToggleBuyContinueGosState(false);
            ToggleNotEnoughTextState(true);
            ToggleBuyButtonState(true);

            var eventParams = new DevToDev.CustomEventParams();
            eventParams.AddParam("CurrentMangaAmount", Singleton<MangaItemManager>.Instance.Mangas.Value);
            eventParams.AddParam("NeededManga", _amountToContinue);

            Singleton<AnalyticsManager>.Instance.CustomEventWithParams("NotEnoughMangaToContinueClicked", eventParams);
        }

    }

    private void WatchVideoAndContinueButtonClicked()
    {
        StopWaitForRealTime();

        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);

        // The video is counted before the ad is shown, whatever its result.
        SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame.Videos++;

        // The ad is requested only after the popup has finished closing.
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.SaveMe, () =>
        {
            HandleWatchVideo();
        });
    }

    private void CloseButtonClicked()
    {
        Singleton<LogTimingManager>.Instance.StopTimer();

        StopWaitForRealTime();

        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);

        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.SaveMe, () =>
        {
            OpenDeadPanel();
        });
    }

    private void UpdateAmountToContinue()
    {
        int continuesGames = Config.ContinuesGames + 1;

        // For example, a Config.ContinuesGames of 2 gives a cost of 9.
        _amountToContinue = continuesGames * 3;

        AmountToContinueText.text = _amountToContinue.ToString();
    }

    private void HandleContinueGame(bool increaseNextRes = true)
    {
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.SaveMe, () =>
        {
            // increaseNextRes is true for a paid continue and false after a video.
            SingletonNotPersistent<GameManager>.Instance.ContinueGame(increaseNextRes, true);

            Singleton<PauseGameManager>.Instance.TogglePause(false, this.gameObject);

            Singleton<SoundManagerController>.Instance.PlayBackgroundMusic(SingletonNotPersistent<MapManager>.Instance.CurrentMapStyle);
        });
    }

    private void HandleWatchVideo()
    {
        Singleton<AdsManager>.Instance.ShowRewardedAd((showResult) =>
        {
            Debug.Log("VideoCallback showResult: " + showResult);

            switch (showResult)
            {
                case ShowResult.Finished:
                    Singleton<AnalyticsManager>.Instance.CustomEvent("VideoAdShownToContinueGame");

                    // Passes false for increaseNextRes, unlike a paid continue, then opens the
                    // Pause popup and pauses all sound.
                    HandleContinueGame(false);

                    Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.Pause);
                    Singleton<SoundManagerController>.Instance.PauseAllToggle(true);

                    break;

                case ShowResult.Skipped:
                    // A skipped or failed ad counts as not continuing and leads to the dead
                    // screen.
                    Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.SaveMe, () => OpenDeadPanel());

                    break;

                case ShowResult.Failed:
                    Singleton<AnalyticsManager>.Instance.CustomEvent("VideoAdFailedToContinueGame");

                    Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.SaveMe, () => OpenDeadPanel());

                    break;
            }
        });
    }

    public void OpenDeadPanel()
    {
        Singleton<LogTimingManager>.Instance.StopTimer();

        SingletonNotPersistent<UITutorialBehaviour>.Instance.Deactivate();

        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Dead);

        var resourcesPerGame = SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame;

        // Sends the progression end with false and the counters gathered during the game. The
        // counters are reset only afterwards, because this call reads them.
        Singleton<AnalyticsManager>.Instance.EndProgressionEvent(SingletonNotPersistent<MapManager>.Instance.CurrentMapStyle,
            false, resourcesPerGame.Deaths, resourcesPerGame.SpentManga, resourcesPerGame.Videos, resourcesPerGame.LivesUsed, (long)Singleton<LogTimingManager>.Instance.TimePassed,
            resourcesPerGame.EarnedManga, resourcesPerGame.EarnedCoins);

        SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame.Reset();
    }

    private void EnableCloseButton()
    {
        CloseButton.gameObject.SetActive(true);
        CloseButton.interactable = true;

        // Fades in independently of time scale, because the game is paused while the popup is
        // open.
        CloseButtonCanvasGr.DOFade(1, 0.3f).SetUpdate(UpdateType.Normal, true);
    }

    private void DisableCloseButton()
    {
        CloseButton.gameObject.SetActive(false);
        CloseButton.interactable = false;

        CloseButtonCanvasGr.alpha = 0;
    }

    private void ToggleBuyContinueGosState(bool active)
    {
        for (int i = 0; i < BuyContinueTextGos.Length; i++)
        {
            BuyContinueTextGos[i].SetActive(active);
        }

    }

    private void ToggleNotEnoughTextState(bool active)
    {       
        NotEnoughTextGo.SetActive(active);
    }

    private void ToggleBuyButtonState(bool error)
    {
        // error selects the error sprite; otherwise the default sprite is used.
        Sprite result = SaveManager.UIReferences.DefaultPopupButtonSprite;

        if (error)
        {
            result = SaveManager.UIReferences.ErrorPopupButtonSprite;
        }

        BuyAndContinueButton.GetComponent<UnityEngine.UI.Image>().sprite = result;
    }
  
}
