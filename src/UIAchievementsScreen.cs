/*
 * Shows the achievements list screen. On Awake it spawns one row per achievement under ContentTr.
 * Each enable refreshes every row's progress and hooks up the back and service buttons. Init must
 * be given the screen to return to, which the back button reopens. The service button shows the
 * platform achievements UI only when the local user is authenticated.
 */
using AchievementsSuite;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using IxveliaGameCore.Scripts;

public class UIAchievementsScreen : SingletonNotPersistent<UIAchievementsScreen>
{
    public Transform ContentTr;

    public Button ServiceButton;
    public Button BackButton;

    public Image ServiceImage;

    public Sprite GPSSprite;
    public Sprite GCSprite;

    private UIMain.Screen _lastScreen;

    private List<UIAchievementBehaviour> _uiAchievements = new List<UIAchievementBehaviour>();

    private void OnEnable()
    {
        AnalyticsManager.Instance.LogScreen("AchievementsScreen");

        BackButton.onClick.AddListener(BackButtonClicked);
        ServiceButton.onClick.AddListener(ServiceButtonClicked);

        // i holds the row count and j walks the rows.
        for (int i = _uiAchievements.Count, j = 0; j < i; j++)
        {
            _uiAchievements[j].UpdateInfo();
        }
    }

    private void OnDisable()
    {
        BackButton.onClick.RemoveListener(BackButtonClicked);
        ServiceButton.onClick.RemoveListener(ServiceButtonClicked);
    }
    
    private void Awake()
    {
        UpdateServiceImage();

        var even = false;
        for (int i = AchievementsSuiteManager.Achievements.Count, j = 0; j < i; j++)
        {
            // Flipped before use, so the first row gets true and the rows then alternate.
            even = !even;

            var achievment = AchievementsSuiteManager.Achievements[j];

            var rowGo = Singleton<ResourceManager>.Instance.UIAchievement.Spawn(ContentTr);
            var uiAchievement = rowGo.GetComponent<UIAchievementBehaviour>();
            // Scale is reset after parenting under the content transform so each row keeps unit
            // scale.
            uiAchievement.transform.localScale = Vector3.one;

            uiAchievement.Init(achievment, even);

            _uiAchievements.Add(uiAchievement);
        }
    }

    private void BackButtonClicked()
    {
        UIMain.Instance.ChangeScreen(_lastScreen);
    }

    private void ServiceButtonClicked()
    {
        if(Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    public void Init(object[] param)
    {
        // With no parameter, the previous return screen is kept.
        if (param == null || param.Length < 1)
        {
            Debug.LogError("param.Length < 1");
            return;
        }

        // param[0] must be a UIMain.Screen, or the cast throws.
        _lastScreen = (UIMain.Screen)param[0];
    }

    private void UpdateServiceImage()
    {
        ServiceImage.sprite = GPSSprite;
    }
}
