/*
 * Shows one completed achievement at a time and pays out its reward. Open takes a list of
 * completed achievements, fills the title, amount and reward sprite from the first one, removes it
 * from the list, and starts the star animation. The slide-in opening waits until that animation
 * reports completion. Pressing Get credits the reward, marks the achievement as taken and, once
 * the popup has closed, reopens this same popup with what is left of the list, so a batch is shown
 * one by one until it is empty.
 */
using System.Collections.Generic;
using AchievementsSuite;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementCompletedPopup : SlideFromDownPopup
{
    public Button GetButton;
    public Text AchievementTitleText;
    public Text RewardAmountText;
    public Image RewardImage;
    public GameObject StarAnimationGo;
    public UIStarAnimationEvent _starAnimationEvent;

    private int _amount;
    private RewardType _rewardType;
    private Achievement _currentCompletedAch;
    /// <summary>
    /// Achievements still waiting to be shown; each Open shrinks it by one.
    /// </summary>
    private List<Achievement> _completedAchievements = new List<Achievement>();

    private void OnEnable()
    {
        GetButton.onClick.AddListener(GetButtonClicked);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GetButton.onClick.RemoveListener(GetButtonClicked);
    }

    private void GetButtonClicked()
    {
        switch (_rewardType)
        {
            case RewardType.Coins:
                Singleton<CoinsManager>.Instance.AddCoins(_amount);
                Singleton<AnalyticsManager>.Instance.CurrencyAdded(_amount,
                    AnalyticsManager.CurrencyType.Coins);
                break;
            case RewardType.Manga:
                Singleton<MangaItemManager>.Instance.AddMangas(_amount);
                Singleton<AnalyticsManager>.Instance.CurrencyAdded(_amount, AnalyticsManager.CurrencyType.Manga);
                break;
        }

        // The achievement is marked taken for any reward type, but only Coins and Manga are
        // credited above.
        AchievementsSuiteManager.SetTakenCompletedAchievement(_currentCompletedAch.InGameKey);
        Singleton<UIMain>.Instance.ClosePopup(UIMain.Popup.AchievementCompleted, () =>
        {
            // For a batch of three, the first Open leaves two, so this reopens with two, then with
            // one, and stops when none remain.
            if (_completedAchievements.Count > 0)
            {
                Singleton<UIMain>.Instance.OpenPopup(UIMain.Popup.AchievementCompleted, _completedAchievements);
            }
        });
    }

    public override void Open(object[] param)
    {
        if (param.Length < 1)
        {
            Debug.LogError("param.Length < 1");
            base.Open(param);
            return;
        }

        // The cast does not copy the list, so the Remove at the end also shrinks the list the
        // caller passed in.
        _completedAchievements = (List<Achievement>) param[0];
        _currentCompletedAch = _completedAchievements[0];

        // Title
        AchievementTitleText.text = LanguageManager.Instance.GetTextValue(_currentCompletedAch.TitleLangKey).ToUpper();

        // Reward
        _amount = _currentCompletedAch.RewardAmount;
        RewardAmountText.text = _amount.ToString();
        _rewardType = _currentCompletedAch.Reward;
        RewardImage.sprite = SaveManager.UIReferences.GetRewardSprite(_rewardType);

        // Animation Ahead
        StarAnimationGo.SetActive(true);
        _starAnimationEvent.OnCompleted += StarAnimationEvent_OnCompleted;

        _completedAchievements.Remove(_currentCompletedAch);
    }

    private void StarAnimationEvent_OnCompleted()
    {
        base.Open();
        // Unsubscribing here stops the handler from piling up and firing again on later Opens.
        _starAnimationEvent.OnCompleted -= StarAnimationEvent_OnCompleted;
    }
}
