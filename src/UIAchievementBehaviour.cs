/*
 * Shows one achievement row: icon, localized title and description, progress, and reward. Init
 * binds the achievement and fills the fixed parts. HandleUpdateInfo refreshes the progress and
 * picks which reward object is visible, and UpdateInfo repeats that refresh later. The reward
 * button opens the achievement-completed popup while the reward is still to take.
 */
using AchievementsSuite;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIAchievementBehaviour : MonoBehaviour
{
    public Image IconImage;
    public Text TitleText;
    public Text DescText;
    public Slider ProgressSlider;
    public Text ProgressText;

    public GameObject RewardGo;
    public Text RewardAmountText;
    public Image RewardTypeImage;

    public GameObject RewardGotGo;
    public GameObject GetRewardButtonGo;

    public Button GetRewardButton;
    public Text RewardAmountInButton;
    public Image RewardTypeImageInButton;

    public Image BackgroundImage;

    private Achievement _achievement;

    private void OnEnable()
    {
        // Added on enable and removed on disable, so a row that is enabled again does not collect
        // duplicate listeners.
        GetRewardButton.onClick.AddListener(GetRewardButtonClicked);
    }

    private void OnDisable()
    {   
        GetRewardButton.onClick.RemoveListener(GetRewardButtonClicked);
    }

    private void GetRewardButtonClicked()
    {
        // The popup opens only while this row's reward is still to take, and shows just this row's
        // achievement.
        if (_achievement.NeedToTakeAfterComplete)
        {
            UIMain.Instance.OpenPopup(
                UIMain.Popup.AchievementCompleted,
                new object[] { new List<Achievement>() { _achievement } }
            );
        }
    }

    public void Init(Achievement achievment, bool even)
    {
        _achievement = achievment;

        IconImage.sprite = _achievement.IconSprite;
        TitleText.text = LanguageManager.Instance.GetTextValue(_achievement.TitleLangKey).ToUpper();
        DescText.text = LanguageManager.Instance.GetTextValue(_achievement.DescLangKey);

        HandleUpdateInfo();

        RewardTypeImage.sprite = SaveManager.UIReferences.GetRewardSprite(_achievement.Reward);
        RewardTypeImageInButton.sprite = SaveManager.UIReferences.GetRewardSprite(_achievement.Reward);

        RewardAmountText.text = _achievement.RewardAmount.ToString();
        RewardAmountInButton.text = _achievement.RewardAmount.ToString();

        // The caller alternates even between rows, so backgrounds alternate between filled and
        // unfilled centres.
        BackgroundImage.fillCenter = even;
    }

    public void UpdateInfo()
    {
        // Guards against calls made before Init; it logs an error and leaves the row unchanged.
        if (_achievement == null)
        {
            Debug.LogError("_achievement == null");
            return;
        }

        HandleUpdateInfo();
    }

    private void HandleUpdateInfo()
    {
        int amountInAch = _achievement.Condition.Amount;
        // Current progress comes from the global measurer named in the condition, not from the
        // achievement itself.
        int amountNow = AchievementsSuiteManager.Measurers[_achievement.Condition.Measurer].Amount;

        if (_achievement.Completed)
        {
            // Completed rows only hide the slider; the progress text is not updated.
            ProgressSlider.gameObject.SetActive(false);
        }
        else
        {     
            ProgressSlider.maxValue = amountInAch;
            ProgressSlider.value = amountNow;

            // For example, 3 done of 10 sets the slider to 3 of max 10 and shows "3/10".
            ProgressText.text = amountNow + "/" + amountInAch;
        }

        // At most one of the three reward objects is active. Not completed shows the reward
        // preview, completed and taken shows the got marker, and completed but untaken shows the
        // button.
        RewardGo.SetActive(!_achievement.Completed && !_achievement.NeedToTakeAfterComplete);
        RewardGotGo.SetActive(_achievement.Completed && !_achievement.NeedToTakeAfterComplete);

        GetRewardButtonGo.SetActive(_achievement.Completed && _achievement.NeedToTakeAfterComplete);
    }
}
