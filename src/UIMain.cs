/*
 * Drives which full-screen panel and which popups of the UI are showing, through one shared
 * instance. At most one screen is active at a time: ChangeScreen deactivates the screen held in
 * CurrentScreen before it activates the requested one, and it passes optional arguments to the
 * screens that need setup. Popups are separate and can stack. OpenPopup and ClosePopup keep the
 * CurrentPopups list in step with showing and hiding each popup's behaviour, and Awake caches
 * those behaviours from the popup GameObjects. Start opens the menu screen first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMain : Singleton<UIMain>
{
    public enum Screen
    {
        Menu,
        Shop,
        SelectPack,
        Game,
        Settings,
        Dead,
        Achievements
    }

    public enum Popup
    {
        Pause,
        SaveMe,
        RateUs,
        Feedback,
        WatchPlus,
        CongratsCoins,
        CongratsManga,
        OpenStyle,
        NotEnough,
        AchievementCompleted
    }
    
    public GameObject MenuScreen;
    public GameObject ShopScreen;
    public GameObject SelectPackScreen;
    public GameObject GameScreen;
    public GameObject SettingsScreen;
    public GameObject AchievementsScreen;
    public GameObject DeadScreen;
    public GameObject SaveMePopup;
    public GameObject PausePopup;
    public GameObject RateUsPopup;
    public GameObject CongratsCoinsPopup;
    public GameObject CongratsMangaPopup;
    public GameObject OpenStylePopup;
    public GameObject NotEnoughPopup;
    public GameObject AchievementCompletedPopup;


    [HideInInspector] public CanvasScaler CanvasScaler;
    [HideInInspector] public RectTransform RectTransform;
    /// <summary>
    /// Nullable so that "no screen open" can be told apart from every Screen value. It is null
    /// before the first ChangeScreen, and between CloseScreen and the end of ChangeScreen.
    /// </summary>
    public Screen? CurrentScreen;

    /// <summary>
    /// Holds each open popup once, in the order it was opened. IsOpened reads this list, and
    /// OpenPopup and ClosePopup add and remove entries.
    /// </summary>
    public List<Popup> CurrentPopups;

    /// <summary>
    /// These popup behaviours are cached once in Awake, so opening and closing a popup never calls
    /// GetComponent. Each popup GameObject needs the matching component, otherwise its cached
    /// reference is null.
    /// </summary>
    private UIOpenStylePopup _openStylePopupBehaviour;
    private UIPausePopup _pausePopupBehaviour;
    private UISaveMePopup _saveMePopupBehaviour;
    private UICongratCoinsPopup _congratsCoinsPopupBehaviour;
    private UICongratMangaPopup _congratsMangaPopupBehaviour;
    private UINotEnoughPopup _notEnoughPopupBehaviour;
    private UIRateUsPopup _rateUsPopupBehaviour;
    private UIAchievementCompletedPopup _achievementCompletedBehaviour;

    protected override bool Awake()
    {
        // If the base Singleton Awake reports failure, none of the caching below runs and false is
        // passed on.
        if (!base.Awake())
        {
            return false;
        }

        CanvasScaler = GetComponent<CanvasScaler>();
        RectTransform = GetComponent<RectTransform>();

        _openStylePopupBehaviour = OpenStylePopup.GetComponent<UIOpenStylePopup>();
        _pausePopupBehaviour = PausePopup.GetComponent<UIPausePopup>();
        _saveMePopupBehaviour = SaveMePopup.GetComponent<UISaveMePopup>();
        _congratsCoinsPopupBehaviour = CongratsCoinsPopup.GetComponent<UICongratCoinsPopup>();
        _congratsMangaPopupBehaviour = CongratsMangaPopup.GetComponent<UICongratMangaPopup>();
        _notEnoughPopupBehaviour = NotEnoughPopup.GetComponent<UINotEnoughPopup>();
        _rateUsPopupBehaviour = RateUsPopup.GetComponent<UIRateUsPopup>();
        _achievementCompletedBehaviour = AchievementCompletedPopup.GetComponent<UIAchievementCompletedPopup>();
        return true;
    }

    private void Start()
    {
        ChangeScreen(Screen.Menu);
    }

    /// <summary>
    /// Opening the screen that is already current still closes and reactivates it, so its
    /// components receive OnDisable and then OnEnable. Only Shop and Achievements use param, which
    /// is passed unchanged to their Init after they are activated. Example:
    /// ChangeScreen(Screen.Achievements, Screen.Menu) hides the current screen, shows
    /// AchievementsScreen and calls Init with an array holding Screen.Menu.
    /// </summary>
    public void ChangeScreen(Screen screen, params object[] param)
    {
        if (CurrentScreen != null)
        {
            CloseScreen(CurrentScreen.Value);
        }

        switch (screen)
        {
            case Screen.Menu:
                MenuScreen.SetActive(true);
                break;
            case Screen.Game:
                GameScreen.SetActive(true);
                break;
            case Screen.Shop:
                ShopScreen.SetActive(true);
                SingletonNotPersistent<UIShopBehaviour>.Instance.Init(param);
                break;
            case Screen.SelectPack:
                SelectPackScreen.SetActive(true);
                break;
            case Screen.Settings:
                SettingsScreen.SetActive(true);
                break;
            case Screen.Dead:
                DeadScreen.SetActive(true);
                break;
            case Screen.Achievements:
                AchievementsScreen.SetActive(true);
                SingletonNotPersistent<UIAchievementsScreen>.Instance.Init(param);
                break;
        }

        CurrentScreen = screen;
    }

    /// <summary>
    /// Only deactivates the screen and clears CurrentScreen. ChangeScreen sets the new value
    /// afterwards.
    /// </summary>
    private void CloseScreen(Screen screen)
    {
        switch (screen)
        {
            case Screen.Menu:
                MenuScreen.SetActive(false);
                break;
            case Screen.Shop:
                ShopScreen.SetActive(false);
                break;
            case Screen.SelectPack:
                SelectPackScreen.SetActive(false);
                break;
            case Screen.Game:
                GameScreen.SetActive(false);
                break;
            case Screen.Settings:
                SettingsScreen.SetActive(false);
                break;
            case Screen.Dead:
                DeadScreen.SetActive(false);
                break;
            case Screen.Achievements:
                AchievementsScreen.SetActive(false);
                break;
        }

        CurrentScreen = null;
    }

    /// <summary>
    /// The popup is added to CurrentPopups only if it is absent, so opening it twice leaves one
    /// entry. The open path below still runs again each time.
    /// </summary>
    public void OpenPopup(Popup popup, params object[] param)
    {
        if (!CurrentPopups.Contains(popup))
            CurrentPopups.Add(popup);
        
        switch (popup)
        {
            case Popup.Pause:
                HandleOpenPopup(PausePopup, _pausePopupBehaviour, param);
                break;
            case Popup.SaveMe:
                HandleOpenPopup(SaveMePopup, _saveMePopupBehaviour, param);
                break;
            case Popup.RateUs:
                HandleOpenPopup(RateUsPopup, _rateUsPopupBehaviour, param);
                break;
            case Popup.OpenStyle:
                HandleOpenPopup(OpenStylePopup, _openStylePopupBehaviour, param);
                break;
            case Popup.CongratsCoins:
                HandleOpenPopup(CongratsCoinsPopup, _congratsCoinsPopupBehaviour, param);
                break;
            case Popup.CongratsManga:
                HandleOpenPopup(CongratsMangaPopup, _congratsMangaPopupBehaviour, param);
                break;
            case Popup.NotEnough:
                HandleOpenPopup(NotEnoughPopup, _notEnoughPopupBehaviour, param);
                break;
            case Popup.AchievementCompleted:
                HandleOpenPopup(AchievementCompletedPopup, _achievementCompletedBehaviour, param);
                break;
        }
    }

    /// <summary>
    /// The entry is removed before the hide starts, so IsOpened returns false while the hide is
    /// still running. onComplete is handed to the popup's Hide, and Hide runs even if the popup was
    /// not recorded as open.
    /// </summary>
    public void ClosePopup(Popup popup, Action onComplete = null)
    {
        if (CurrentPopups.Count > 0 && CurrentPopups.Contains(popup))
            CurrentPopups.Remove(popup);
        
        switch (popup)
        {
            case Popup.Pause:
                _pausePopupBehaviour.Hide(onComplete);
                break;
            case Popup.SaveMe:
                _saveMePopupBehaviour.Hide(onComplete);
                break;
            case Popup.RateUs:
                _rateUsPopupBehaviour.Hide(onComplete);
                break;
            case Popup.OpenStyle:
                _openStylePopupBehaviour.Hide(onComplete);
                break;
            case Popup.CongratsCoins:
                _congratsCoinsPopupBehaviour.Hide(onComplete);
                break;
            case Popup.CongratsManga:
                _congratsMangaPopupBehaviour.Hide(onComplete);
                break;
            case Popup.NotEnough:
                _notEnoughPopupBehaviour.Hide(onComplete);
                break;
            case Popup.AchievementCompleted:
                _achievementCompletedBehaviour.Hide(onComplete);
                break;
        }
    }

    /// <summary>
    /// The comparison is lifted, so it is false whenever CurrentScreen is null. The result is true
    /// only when screen is the current one.
    /// </summary>
    public bool IsOpened(Screen screen)
    {
        return CurrentScreen == screen && CurrentScreen != null;
    }

    /// <summary>
    /// Linear scan of CurrentPopups for a matching entry.
    /// </summary>
    public bool IsOpened(Popup popup)
    {
        for (int i = 0; i < CurrentPopups.Count; i++)
        {
            if (CurrentPopups[i] == popup)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// The GameObject is activated before Open, so the behaviour runs on an active object. Every
    /// popup behaviour is handled through its SlideFromDownPopup type.
    /// </summary>
    private void HandleOpenPopup(GameObject go, SlideFromDownPopup popupBehaviour, object[] param)
    {
        go.SetActive(true);
        popupBehaviour.Open(param);
    }
}
