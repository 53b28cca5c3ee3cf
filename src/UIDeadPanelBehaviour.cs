/*
 * Drives the panel shown after a run ends. It mirrors the manga and coin totals and wires the
 * restart, shop, menu, share, achievements and free-reward buttons. On arrival from a new run it
 * saves the end of the game and opens at most one follow-up popup or ad. A run is told apart by
 * comparing the current GameManager instance with the one seen last time. Subscriptions and
 * listeners added in OnEnable are removed in OnDisable, so re-enabling does not stack them.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class UIDeadPanelBehaviour :SingletonNotPersistent<UIDeadPanelBehaviour> 
{
	private const float TimeToFillScore = 2f;
	private const float TimeToFillBestScore = 1f;

	public Text MangaAmountText;
	public Text CoinsAmountText;
	public Button RestartButton;
    public Button ShopButton;
    public Button MenuButton;
    public Button ShareFbButton;
    public Button ShareTwitterButton;
    public Button GetForFreeButton;
    public Button AchievementsButton;

	public RectTransform StuffHolder;
	public RectTransform ButtonsHolder;

    /// <summary>
    /// Last GameManager instance seen in OnEnable, used as the identity of the finished run.
    /// </summary>
    private GameManager _savedRun;
    private CompositeDisposable _subscriptions = new CompositeDisposable();

    private void OnEnable()
    {
        // The free-reward button is offered only when a rewarded ad is ready and the timer
        // behaviour still reports a positive amount.
        GetForFreeButton.gameObject.SetActive(Singleton<AdsManager>.Instance.IsReadyRewardedAd() && Singleton<TimerToShowFreeButtonBehaviour>.Instance.Amount > 0);

        Singleton<AnalyticsManager>.Instance.LogScreen("Dead");
        // Coming back from the achievements screen is the same finished run: it is saved, and the
        // arrival popups below open, only once.
        bool newRun = _savedRun != SingletonNotPersistent<GameManager>.Instance;
        _savedRun = SingletonNotPersistent<GameManager>.Instance;
        if (newRun) Singleton<SaveManager>.Instance.SaveEndGame();

        // Both texts follow the reactive totals while the panel is enabled; the subscriptions are
        // collected so OnDisable can drop them together.
        MangaAmountText.SubscribeToText(Singleton<MangaItemManager>.Instance.Mangas).AddTo(_subscriptions);
        CoinsAmountText.SubscribeToText(Singleton<CoinsManager>.Instance.Coins).AddTo(_subscriptions);

		RestartButton.onClick.AddListener (RestartButtonClicked);
        ShopButton.onClick.AddListener(ShopButtonClicked);
        MenuButton.onClick.AddListener(MenuButtonClicked);
        ShareFbButton.onClick.AddListener(ShareFbButtonClicked);
        ShareTwitterButton.onClick.AddListener(ShareTwitterButtonClicked);
        GetForFreeButton.onClick.AddListener(GetForFreeButtonClicked);
        AchievementsButton.onClick.AddListener(AchievementsButtonClicked);

        Singleton<SoundManagerController>.Instance.PlayBackgroundMusic(SoundManagerController.MenuType.EndGame);
        if (!newRun) return;
        
        // Only one follow-up opens per run, in priority order: completed achievements, then the
        // rate-us check, then an interstitial. As long as the player has not opted out of rate-us,
        // the interstitial branch is not reached, even when the played count matches no rate-us
        // entry.
        if (AchievementsSuite.AchievementsSuiteManager.HasCompletedAchievements())
        {
            Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.AchievementCompleted, AchievementsSuite.AchievementsSuiteManager.GetCompletedNotTakenAchievements());
        }
        else if (!Singleton<SaveManager>.Instance.LoadDontShowRateUs())
        {
            HandleOpenRateUsPopup();
        }
        else if (Singleton<SaveManager>.Instance.LoadGamesLeftToShowInterstitialAds() <= 0)
        {
            Singleton<AdsManager>.Instance.ShowInterstitialAds();
            // The countdown of games is reset right after the interstitial is requested.
            Singleton<SaveManager>.Instance.ResetGamesLeftToShowInterstitialAds();
        }
    }

    private void OnDisable()
    {
        // Clear disposes the text subscriptions but, unlike Dispose, leaves the
        // CompositeDisposable usable for the next OnEnable.
        _subscriptions.Clear();
        RestartButton.onClick.RemoveListener(RestartButtonClicked);
        ShopButton.onClick.RemoveListener(ShopButtonClicked);
        MenuButton.onClick.RemoveListener(MenuButtonClicked);
        ShareFbButton.onClick.RemoveListener(ShareFbButtonClicked);
        ShareTwitterButton.onClick.RemoveListener(ShareTwitterButtonClicked);
        GetForFreeButton.onClick.RemoveListener(GetForFreeButtonClicked);
        AchievementsButton.onClick.RemoveListener(AchievementsButtonClicked);
    }

    private void RestartButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);

	    Singleton<UIMain>.Instance.ChangeScreen (UIMain.Screen.Game);
        
        // The screen is switched to Game first, then the loading behaviour loads the scene name
        // returned by SceneHandler.HandleVolumeScene.
        Singleton<UILoadingBehaviour>.Instance.LoadLevel(SceneHandler.HandleVolumeScene());
    }

    private void ShopButtonClicked()
    {
        DevToDev.CustomEventParams param = new DevToDev.CustomEventParams();

        param.AddParam("Screen", "Dead");
        Singleton<AnalyticsManager>.Instance.CustomEventWithParams("ShopButtonClicked", param);

        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);

        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Shop);
    }

    private void MenuButtonClicked()
    {
        // The Menu scene is loaded synchronously here, without the loading overlay that restart
        // goes through.
        SceneManager.LoadScene("Menu");
        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Menu);
    }

    private void HandleOpenRateUsPopup()
    {
        for (int i = 0; i < Config.ShowRateUsPopup.Length; i++)
        {
            // The popup opens when LoadGamesPlayedAmount equals an entry of
            // Config.ShowRateUsPopup: with entries 3 and 10 it opens after the third and the tenth
            // game, and at no other count.
            if (Singleton<SaveManager>.Instance.LoadGamesPlayedAmount() == Config.ShowRateUsPopup[i])
            {
                Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.RateUs);
            }
        }
    }

    private void ShareFbButtonClicked()
    {
        Singleton<SocialManager>.Instance.ShareToFb();
    }

    private void ShareTwitterButtonClicked()
    {
        Singleton<SocialManager>.Instance.ShareToTwitter();
    }

    private void GetForFreeButtonClicked()
    {
        Singleton<AnalyticsManager>.Instance.CustomEvent("GetForFreeButtonClicked");

        // The same six mangas are used for the analytics event, the congrats popup and the grant.
        int amount = 6;

        Singleton<AdsManager>.Instance.ShowRewardedAd((result) =>
            {
                Debug.Log("Result got result: " + result);

                // The reward work is queued on EventProcessorManager instead of running inside the
                // ad callback itself.
                Singleton<EventProcessorManager>.Instance.QueueEvent(() =>
                    {
                        switch (result)
                        {
                            // Only a finished ad grants the reward; any other result does nothing
                            // and leaves the button shown.
                            case ShowResult.Finished: 
                                Singleton<AnalyticsManager>.Instance.CurrencyAdded(amount, AnalyticsManager.CurrencyType.Manga);
                                Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.CongratsManga, amount);
                                Singleton<MangaItemManager>.Instance.AddMangas(amount);

                                // Use consumes one free reward on the timer behaviour, and the
                                // button stays hidden until OnEnable recomputes it.
                                Singleton<TimerToShowFreeButtonBehaviour>.Instance.Use();
                                GetForFreeButton.gameObject.SetActive(false);
                             break;
                        }
                    });
            });
    }

    private void AchievementsButtonClicked()
    {
        // Dead is passed along with the Achievements screen. Coming back re-enables this panel,
        // where the run check keeps the save and the follow-up popups from repeating.
        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Achievements, UIMain.Screen.Dead);
    }
}
