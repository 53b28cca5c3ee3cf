/*
 * Checks the dead screen reached after a run ends: the balances it shows and saves, where its
 * buttons lead, the free-manga ad, the share bonuses, and which popup or ad a death brings up.
 * Ads, shares and opened links are steered and observed through Advertisement.NextResult,
 * Advertisement.Ready, Advertisement.Shown, FB.SharedLinks and Application.OpenedUrls. The rate-us
 * and interstitial tests first store finished games with SaveManager.SaveEndGame, so that a later
 * death lands on a milestone.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class DeadScreenTests : DyingTest
{
    private static SaveManager Save => Singleton<SaveManager>.Instance;
    private static UIDeadPanelBehaviour Dead => SingletonNotPersistent<UIDeadPanelBehaviour>.Instance;

    [Fact]
    public void DeadScreen_ShowsAndSavesTheBalances_AndRestartRunsAgain()
    {
        StartRun();
        GameHost.Wait(5);
        DieToDeadScreen();

        Assert.True(Manga > 0);
        Assert.Equal(Manga.ToString(), Dead.MangaAmountText.text);
        Assert.Equal(Singleton<CoinsManager>.Instance.Coins.ToString(), Dead.CoinsAmountText.text);
        Assert.Equal(Manga, Save.LoadMangas());
        Assert.Equal(1, Save.LoadGamesPlayedAmount());

        Click("Restart");
        GameHost.Wait(2);
        Assert.Equal(UIMain.Screen.Game, Main.CurrentScreen);
        Assert.False(Status.IsDead);
        Assert.False(Paused);
        // A negative x puts the player back at the start of a new run.
        Assert.True(Player.transform.position.x < 0);
    }

    [Fact]
    public void DeadScreen_ShopMenuAndAchievements_OpenTheirScreens()
    {
        StartRun();
        DieToDeadScreen();

        Click("DeadAchievements");
        Assert.Equal(UIMain.Screen.Achievements, Main.CurrentScreen);
        Click("AchievementsBack");
        Assert.Equal(UIMain.Screen.Dead, Main.CurrentScreen);
        // Opening the achievements and coming back does not count as another game.
        Assert.Equal(1, Singleton<SaveManager>.Instance.LoadGamesPlayedAmount());
        Click("DeadShop");
        Assert.Equal(UIMain.Screen.Shop, Main.CurrentScreen);
        var shop = SingletonNotPersistent<UIShopBehaviour>.Instance;
        Singleton<MangaItemManager>.Instance.AddMangas(5);
        Assert.Equal("5", shop.MangasInfoText.text);
        // Only the shop's label follows the new manga; the dead screen and game screen labels
        // still show 0.
        Assert.Equal("0", Dead.MangaAmountText.text);
        Assert.Equal("0", SingletonNotPersistent<UIGameScreen>.Instance.MangaAmountText.text);
        Click("ShopClose");
        // Closing a shop that was opened from the dead screen leads to the menu, not back to the
        // dead screen.
        Assert.Equal(UIMain.Screen.Menu, Main.CurrentScreen);
        Singleton<MangaItemManager>.Instance.AddMangas(5);
        // After the shop is closed its label stays at 5, even though the balance is now 10.
        Assert.Equal("5", shop.MangasInfoText.text);

        StartRun();
        DieToDeadScreen();
        Click("DeadMenu");
        GameHost.Wait(1);
        Assert.Equal("Menu", EngineHost.ActiveScene);
        Assert.Equal(UIMain.Screen.Menu, Main.CurrentScreen);
    }

    [Fact]
    public void DeadScreen_FinishedFreeMangaAd_GivesSixOnce()
    {
        StartRun();
        DieToDeadScreen();
        int manga = Manga;

        Click("GetForFree");
        GameHost.Wait(0.2f);

        // A finished ad pays six manga, opens the congrats popup, hides the button and uses up one
        // of Config.FreeMangaAdsAmount.
        Assert.Equal(manga + 6, Manga);
        Assert.True(Main.IsOpened(UIMain.Popup.CongratsManga));
        Assert.Equal("6", Main.CongratsMangaPopup.GetComponent<UICongratMangaPopup>().MangaAmountText.text);
        Assert.Null(GameHost.Find("GetForFree"));
        Assert.Equal(Config.FreeMangaAdsAmount - 1, Singleton<TimerToShowFreeButtonBehaviour>.Instance.Amount);
    }

    [Fact]
    public void DeadScreen_SkippedFreeMangaAd_GivesNothing()
    {
        StartRun();
        DieToDeadScreen();
        int manga = Manga;
        Advertisement.NextResult = ShowResult.Skipped;

        Click("GetForFree");
        GameHost.Wait(0.2f);

        Assert.Equal(manga, Manga);
        Assert.Empty(Main.CurrentPopups);
        // A skipped ad pays nothing and leaves the button in place for another try.
        Assert.NotNull(GameHost.Find("GetForFree"));
    }

    [Fact]
    public void NoAdReady_HidesTheAdButtons()
    {
        Advertisement.Ready = false;
        StartRun();
        DieToSaveMe();
        Assert.Null(GameHost.Find("WatchVideo"));

        // The close button is waited for and clicked the same way DieToDeadScreen does it.
        GameHost.Wait(1.6f);
        Click("SaveMeClose");
        GameHost.Wait(0.6f);
        Assert.Null(GameHost.Find("GetForFree"));
    }

    [Fact]
    public void Share_GivesItsBonusOncePerNetwork_EvenAfterARestart()
    {
        StartRun();
        DieToDeadScreen();
        int manga = Manga;

        Click("ShareFb");
        // The second ShareFb click still posts a link but pays no second bonus, so both clicks
        // together add five manga.
        Click("ShareFb");
        Assert.Equal(manga + 5, Manga);
        Assert.Equal(2, FB.SharedLinks.Count);
        Assert.False(HasBonus(Dead.ShareFbButton));
        Assert.True(HasBonus(Dead.ShareTwitterButton));
        Click("ShareTwitter");
        Assert.Equal(manga + 10, Manga);
        // Assert.Single requires that exactly one link was opened, and that it is the ShareTwitter
        // address.
        Assert.StartsWith(Config.TwitterShareUrl, Application.OpenedUrls.Single());

        // Restarting keeps the prefs, so both bonuses stay used and sharing again pays nothing.
        GameHost.Start();
        StartRun();
        DieToDeadScreen();
        manga = Manga;
        Assert.False(HasBonus(Dead.ShareFbButton) || HasBonus(Dead.ShareTwitterButton));
        Click("ShareFb");
        Click("ShareTwitter");
        Assert.Equal(manga, Manga);
    }

    private static bool HasBonus(UnityEngine.UI.Button share) => share.GetComponent<UIGetBonusForClick>().BonusGo.activeSelf;

    [Fact]
    public void DeadScreen_OpensRateUs_OnlyAtAGamesPlayedMilestone()
    {
        // One stored game plus this run's death makes two, short of the milestone; the second
        // death makes three, which the test asserts is the first entry of Config.ShowRateUsPopup.
        Save.SaveEndGame();
        StartRun();
        DieToDeadScreen();
        Assert.Empty(Main.CurrentPopups);

        Click("Restart");
        GameHost.Wait(2);
        DieToDeadScreen();
        Assert.Equal(Config.ShowRateUsPopup[0], Save.LoadGamesPlayedAmount());
        Assert.True(Main.IsOpened(UIMain.Popup.RateUs));
    }

    [Theory]
    [InlineData("Star3", "mailto:" + Config.SupportEmail)]
    [InlineData("Star5", Config.StoreReviewUrl)]
    public void RateUs_AfterSaveMe_StarsOpenMailOrStoreReviewAndAreNotAskedAgain(string star, string url)
    {
        // Stores one game fewer than the first milestone, so this run's death reaches it.
        for (int i = 1; i < Config.ShowRateUsPopup[0]; i++)
            Save.SaveEndGame();
        StartRun();
        DieToDeadScreen();
        Assert.True(Main.IsOpened(UIMain.Popup.RateUs));
        GameHost.Wait(1);
        Click(star);
        GameHost.Wait(1);

        Assert.StartsWith(url, Assert.Single(Application.OpenedUrls));
        GameHost.Start();
        Assert.True(Save.LoadDontShowRateUs());
    }

    [Fact]
    public void DeadScreen_OpensCompletedAchievements_BeforeRateUs()
    {
        Save.SaveEndGame();
        Save.SaveEndGame();
        // Two stored games plus this death reach the rate-us milestone, and nine deaths plus this
        // one complete Die10; only the achievement popup opens.
        AchievementsSuite.AchievementsSuiteManager.UpdateMeasurer(AchievementsSuite.MeasurerType.DieTimes, 9);
        StartRun();

        DieToDeadScreen();

        Assert.Equal(new[] { UIMain.Popup.AchievementCompleted }, Main.CurrentPopups);
    }

    [Fact]
    public void DeadScreen_ShowsAnInterstitial_WhenTheGamesLeftReachZero()
    {
        // Rate-us is switched off so that no popup competes with the ad.
        Save.SaveDontShowRateUs();
        Save.SaveEndGame();
        StartRun();
        DieToDeadScreen();
        Assert.Empty(Advertisement.Shown);

        Click("Restart");
        GameHost.Wait(2);
        DieToDeadScreen();
        Assert.Equal(new[] { "video" }, Advertisement.Shown);
        // The second death shows the "video" interstitial and sets the counter back to
        // Config.GamesToShowInterstitialAds.
        Assert.Equal(Config.GamesToShowInterstitialAds, Save.LoadGamesLeftToShowInterstitialAds());
        Assert.Empty(Main.CurrentPopups);
    }
}
