/*
 * Drives achievements through real play and menus, then checks the list rows, the completion popup
 * and the rewards. Progress is pushed either by playing or directly through
 * AchievementsSuiteManager.UpdateMeasurer, and the tests read each reward back from the coin or
 * manga balance. Completed achievements pop up one at a time, and TakeReward claims the one shown
 * so the next can appear.
 */
using AchievementsSuite;
using UnityEngine;
using Xunit;

public class AchievementTests : DyingTest
{
    private static int Coins => Singleton<CoinsManager>.Instance.Coins.Value;

    /// <summary>
    /// The row is found by the achievement's index in AchievementsSuiteManager.Achievements, so the
    /// screen's children must be in that same order and the key must be in the list.
    /// </summary>
    private static UIAchievementBehaviour Row(AchievementKey key) => SingletonNotPersistent<UIAchievementsScreen>.Instance.ContentTr
        .GetChild(AchievementsSuiteManager.Achievements.FindIndex(a => a.InGameKey == key)).GetComponent<UIAchievementBehaviour>();

    private static string PopupTitle => Main.AchievementCompletedPopup.GetComponent<UIAchievementCompletedPopup>().AchievementTitleText.text;

    /// <summary>The popup slides in once its star animation has played.</summary>
    private static void TakeReward()
    {
        GameHost.Wait(1.5f);
        Click("GetReward");
        // The wait after the click lets the popup close, or the next one open, before the caller
        // checks.
        GameHost.Wait(0.6f);
    }

    [Fact]
    public void Achievements_ListTheProgressOfWhatThePlayerDid()
    {
        // Two levels are already counted, but the death in this run brings the row back to 0/3.
        AchievementsSuiteManager.UpdateMeasurer(MeasurerType.PassLevelsWithoutDeath, 2);
        StartRun();
        GameHost.Wait(2);
        // One swipe held for 0.3 s and then released is one jump, shown as 1/50.
        GameHost.Swipe(true);
        GameHost.Wait(0.3f);
        GameHost.Release();
        RunUntil(() => Status.IsDead);
        DieToDeadScreen();

        Click("DeadAchievements");

        Assert.Equal("1/50", Row(AchievementKey.Jump50).ProgressText.text);
        Assert.Equal("1/10", Row(AchievementKey.Die10).ProgressText.text);
        Assert.Equal("0/3", Row(AchievementKey.PassLevelsWithoutDeath3).ProgressText.text);
        Assert.True(Coins > 0);
        Assert.Equal(Coins + "/100", Row(AchievementKey.Coins100).ProgressText.text);
        Assert.True(Row(AchievementKey.Die10).RewardGo.activeSelf);
        // Die10 is not complete, so its reward is shown without a claim button.
        Assert.False(Row(AchievementKey.Die10).GetRewardButtonGo.activeSelf);
    }

    [Fact]
    public void Achievement_Completed_PopsUpAndItsRewardIsTakenOnce()
    {
        Singleton<CoinsManager>.Instance.AddCoins(3700);
        GameHost.Wait(2);
        Click("Shop");
        // Buying the magnet up to Config.MaxBoosterLevel completes MagnetBoosterMax, whose reward
        // is three manga.
        for (int i = 0; i < Config.MaxBoosterLevel; i++)
            Click("BuyMagnet");

        Assert.True(Main.IsOpened(UIMain.Popup.AchievementCompleted));
        TakeReward();
        Assert.Equal("MAGNETIC", PopupTitle);
        Assert.Equal(3, Manga);
        Assert.Empty(Main.CurrentPopups);

        // Restarting keeps the same prefs folder, so the claimed reward stays claimed and no popup
        // comes back.
        GameHost.Start();
        GameHost.Wait(2);
        Assert.Empty(Main.CurrentPopups);
        Click("Achievements");
        Assert.True(Row(AchievementKey.MagnetBoosterMax).RewardGotGo.activeSelf);
        Assert.False(Row(AchievementKey.MagnetBoosterMax).GetRewardButtonGo.activeSelf);
        Assert.Equal(3, Manga);
    }

    [Fact]
    public void Achievements_CompletedTogether_AreOfferedOneAfterTheOtherOnTheMenu()
    {
        AchievementsSuiteManager.UpdateMeasurer(MeasurerType.Jump, 50);
        AchievementsSuiteManager.UpdateMeasurer(MeasurerType.DieTimes, 10);
        GameHost.Wait(2);

        // Both achievements complete at once, their popups queue, and each claim adds 100 coins.
        Assert.Equal("JUMPER", PopupTitle);
        TakeReward();
        Assert.Equal(100, Coins);
        Assert.True(Main.IsOpened(UIMain.Popup.AchievementCompleted));
        Assert.Equal("NEVER GIVE UP", PopupTitle);
        TakeReward();
        Assert.Equal(200, Coins);
        Assert.Empty(Main.CurrentPopups);

        AchievementsSuiteManager.UpdateMeasurer(MeasurerType.DieTimes, 10);
        // Pushing a measurer past a goal whose reward is already claimed completes nothing again.
        Assert.False(AchievementsSuiteManager.HasCompletedAchievements());
    }

    [Fact]
    public void Achievement_RewardClaimedFromTheList_IsGivenOnce()
    {
        GameHost.Wait(2);
        AchievementsSuiteManager.UpdateMeasurer(MeasurerType.DieTimes, 10);
        AchievementsSuiteManager.UpdateMeasurer(MeasurerType.Jump, 50);
        Click("Achievements");
        var button = Row(AchievementKey.Die10).GetRewardButton;
        Assert.True(button.gameObject.activeSelf);

        button.OnPointerClick(null);
        TakeReward();
        // Another reward still waits, but this row's is taken.
        button.OnPointerClick(null);
        GameHost.Wait(2);

        // The balance holds only one 100-coin reward: the second click gave nothing, and Jump50's
        // waiting reward does not pop up here.
        Assert.Equal(100, Coins);
        Assert.Empty(Main.CurrentPopups);
    }
}
