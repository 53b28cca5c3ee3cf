/*
 * Runs the main menu. Each time the menu becomes active it unpauses the game, prepares
 * interstitial ads, logs the screen, fades the black overlay to transparent, starts the menu music
 * and hooks up its three buttons, which OnDisable unhooks. Half a second after the menu appears,
 * it opens the achievement-completed popup if any achievements are complete. The buttons move to
 * the shop, settings or achievements screen through UIMain.
 */
using AchievementsSuite;
using DevToDev;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuManager : MonoBehaviour
{

    public Button AchievementsButton;
    public Button ShopButton;
    public Button SettingsButton;
    public GameObject RateUsPopup;
    public GameObject SettingsScreenGo;

    private void OnEnable()
    {
        Singleton<PauseGameManager>.Instance.TogglePause(false);
        Singleton<AdsManager>.Instance.LoadInterstitialAds();
        Singleton<AnalyticsManager>.Instance.LogScreen("MainMenu");
        Singleton<UIBlackImageManager>.Instance.ToTransparent();

        // Listeners are added here and removed in OnDisable, so repeated enables leave one
        // listener per button instead of stacking duplicates.
        AchievementsButton.onClick.AddListener(AchievementsButtonClicked);
        SettingsButton.onClick.AddListener(SettingsButtonClicked);
        ShopButton.onClick.AddListener(ShopButtonClicked);

        Singleton<SoundManagerController>.Instance.PlayBackgroundMusic(SoundManagerController.MenuType.MainMenu);

        // The check waits 0.5 seconds after the menu is enabled. The popup receives the list of
        // completed, not-yet-taken achievements as its single argument.
        Singleton<OtherUtils>.Instance.WaitForSeconds(0.5f, () =>
        {
            if (AchievementsSuiteManager.HasCompletedAchievements())
            {
                Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.AchievementCompleted, new object[] { AchievementsSuiteManager.GetCompletedNotTakenAchievements() });
            }
        }, true);
    }

    private void OnDisable()
    {
        AchievementsButton.onClick.RemoveListener(AchievementsButtonClicked);
        SettingsButton.onClick.RemoveListener(SettingsButtonClicked);
        ShopButton.onClick.RemoveListener(ShopButtonClicked);
    }

    private void Start()
    {
        // Start runs once per object, and the booster check runs only while the saved flag is not
        // set.
        if (!Singleton<SaveManager>.Instance.LoadCheckedBoosterLevelsForAch())
        {
            CheckPrevUpgradedBoosters.Check();
        }
    }

    private void ShopButtonClicked()
    {
        CustomEventParams parameters = new CustomEventParams();
        // Marks the main menu as the source of the shop visit in the analytics event.
        parameters.AddParam("Screen", "MainMenu"); 

        Singleton<AnalyticsManager>.Instance.CustomEventWithParams("ShopButtonClicked", parameters);
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Shop);
        
    }

    private void SettingsButtonClicked()
    {
        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Settings);
        SettingsScreenGo.SetActive(true);
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
    }

    private void AchievementsButtonClicked()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Click);
        // Screen.Menu travels through UIMain to the achievements screen's Init.
        Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Achievements, new object[] { UIMain.Screen.Menu });
    }
}
