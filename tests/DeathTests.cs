/*
 * Shared helpers and tests for what happens when the player dies: respawning on a spare life, the
 * Save Me popup with its paid, ad and timed-out outcomes, and the pause popup and
 * PauseGameManager. DyingTest gives subclasses read-only views of player state and balances. It
 * also provides steps that carry a death through Save Me to the dead screen, with waits sized to
 * the popups' timings.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Deaths, Save Me and the dead screen, shared by the death, dead screen and achievement tests.</summary>
public abstract class DyingTest : GameTest
{
    protected static PlayerStatusBehaviour Status => SingletonNotPersistent<PlayerStatusBehaviour>.Instance;
    protected static int Lives => Singleton<BoosterManager>.Instance.GetBooster(BoosterType.Life).CurrentAmount.Value;
    protected static int Manga => Singleton<MangaItemManager>.Instance.Mangas.Value;
    protected static bool Paused => Singleton<PauseGameManager>.Instance.Paused;
    protected static UISaveMePopup SaveMe => Main.SaveMePopup.GetComponent<UISaveMePopup>();

    /// <summary>
    /// Steps one frame at a time, up to the given seconds of game time, and stops as soon as done
    /// is true; the final assert fails the test if done never became true. With 30 seconds and a
    /// 0.02 s frame, that is at most 1500 waits.
    /// </summary>
    protected static void RunUntil(Func<bool> done, float seconds = 30)
    {
        for (float t = 0; t < seconds && !done(); t += GameHost.FrameTime)
            GameHost.Wait(GameHost.FrameTime);
        Assert.True(done());
    }

    /// <summary>Dies as the collision code does (unless just dead); Save Me opens once the dead cloud has played.</summary>
    protected static void DieToSaveMe()
    {
        // Skips the call when the player has already died, as happens after RunUntil.
        if (!Status.IsDead)
            Status.Dead();
        GameHost.Wait(1.1f);
        Assert.True(Main.IsOpened(UIMain.Popup.SaveMe));
    }

    protected static void DieToDeadScreen()
    {
        DieToSaveMe();
        // 1.1 s plus 1.6 s gives the close button, which is missing at first, time to appear.
        GameHost.Wait(1.6f);
        Click("SaveMeClose");
        // The dead screen is checked only after a further 0.6 s for the switch.
        GameHost.Wait(0.6f);
        Assert.Equal(UIMain.Screen.Dead, Main.CurrentScreen);
    }
}

public class DeathTests : DyingTest
{
    [Fact]
    public void Death_WithALifeLeft_RespawnsShieldedForTheImmortalTime()
    {
        // The life upgrade lets the death below respawn the player instead of opening Save Me.
        Singleton<BoosterManager>.Instance.UpgradeLevel(BoosterType.Life);
        StartRun();
        var shield = Player.GetComponent<PlayerShieldBehaviour>().ShieldSr;

        Status.Dead();
        Assert.Equal(1, Lives);
        GameHost.Wait(0.6f);

        Assert.False(Status.IsDead);
        Assert.True(Status.IsImmortal);
        Assert.True(Player.transform.position.y > -1);
        GameHost.Wait(1);
        Assert.True(shield.color.a > 0.9f);
        // The 1 s already waited plus the rest of Config.ImmortalTimeAfterRes ends the immortality
        // and fades the shield to 0.
        GameHost.Wait(Config.ImmortalTimeAfterRes - 1);
        Assert.False(Status.IsImmortal);
        Assert.Equal(0, shield.color.a, 2);
        Assert.Equal(1, Lives);
        Assert.Empty(Main.CurrentPopups);
    }

    [Fact]
    public void Death_WithNoLivesLeft_OpensSaveMe_WhereEachPaidContinueCostsThreeMore()
    {
        // The two paid continues cost 3 + 6 manga, so 20 plus whatever the run collects is enough.
        Singleton<MangaItemManager>.Instance.AddMangas(20);
        StartRun();
        RunUntil(() => Status.IsDead);
        // RunUntil has already seen the death, so only the 1.1 s wait from DieToSaveMe is
        // repeated.
        GameHost.Wait(1.1f);

        Assert.True(Main.IsOpened(UIMain.Popup.SaveMe));
        Assert.True(Paused);
        Assert.Equal("3", SaveMe.AmountToContinueText.text);
        int manga = Manga;
        Click("BuyContinue");
        GameHost.Wait(0.6f);
        Assert.False(Main.IsOpened(UIMain.Popup.SaveMe));
        Assert.False(Status.IsDead);
        Assert.False(Paused);
        Assert.Equal(1, Lives);
        // Each paid continue raises the price by three: 3, then 6, then 9 is offered, and the two
        // that were paid cost 9 in all.
        Assert.Equal(manga - 3, Manga);

        DieToSaveMe();
        Assert.Equal("6", SaveMe.AmountToContinueText.text);
        Click("BuyContinue");
        GameHost.Wait(0.6f);
        DieToSaveMe();
        Assert.Equal("9", SaveMe.AmountToContinueText.text);
        Assert.Equal(manga - 9, Manga);
    }

    [Fact]
    public void SaveMe_WithoutEnoughManga_SaysSo_AndItsCountdownEndsTheRunInRealTime()
    {
        StartRun();
        DieToSaveMe();
        Assert.Null(GameHost.Find("SaveMeClose"));
        // The timer counts down in real time while the game is paused.
        Assert.Equal("10", SaveMe.TimerAmountText.text);

        Click("BuyContinue");
        Assert.NotNull(GameHost.Find("NotEnoughText"));
        Assert.Null(GameHost.Find("ContinueText"));
        Assert.Equal(0, Manga);

        GameHost.Wait(2);
        Assert.NotNull(GameHost.Find("SaveMeClose"));
        Assert.Equal("8", SaveMe.TimerAmountText.text);
        // About 1.1 + 2 s have passed, so this wait ends 0.4 s before Config.TimeToChooseSaveMe;
        // the next 0.5 s passes that limit and closes the popup onto the dead screen.
        GameHost.Wait(Config.TimeToChooseSaveMe - 1 - 2.5f);
        Assert.True(Main.IsOpened(UIMain.Popup.SaveMe));
        Assert.True(Paused);
        GameHost.Wait(0.5f);
        Assert.False(Main.IsOpened(UIMain.Popup.SaveMe));
        Assert.Equal(UIMain.Screen.Dead, Main.CurrentScreen);
        Assert.True(Status.IsDead);
    }

    [Fact]
    public void SaveMe_FinishedAd_ContinuesForFree_IntoThePausePopup()
    {
        StartRun();
        DieToSaveMe();

        Click("WatchVideo");
        GameHost.Wait(1);

        Assert.False(Status.IsDead);
        Assert.Equal(1, Lives);
        Assert.True(Main.IsOpened(UIMain.Popup.Pause));
        Assert.True(Paused);
        Click("Continue");
        GameHost.Wait(0.6f);
        Assert.False(Paused);
        DieToSaveMe();
        // The ad continue did not raise the price: the next Save Me still asks for 3.
        Assert.Equal("3", SaveMe.AmountToContinueText.text);
    }

    [Theory]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void SaveMe_UnfinishedAd_EndsTheRun(ShowResult result)
    {
        StartRun();
        DieToSaveMe();
        Advertisement.NextResult = result;

        Click("WatchVideo");
        GameHost.Wait(1);

        Assert.True(Status.IsDead);
        Assert.Equal(0, Lives);
        Assert.Empty(Main.CurrentPopups);
        Assert.Equal(UIMain.Screen.Dead, Main.CurrentScreen);
    }

    [Fact]
    public void Pause_StopsTheRun_AndContinueResumesIt()
    {
        StartRun();
        Click("Pause");
        float x = Player.transform.position.x;
        GameHost.Wait(1);

        Assert.True(Main.IsOpened(UIMain.Popup.Pause));
        // x is unchanged after a second, so the run stood still while paused.
        Assert.Equal(x, Player.transform.position.x);
        Click("Continue");
        GameHost.Wait(0.6f);
        Assert.False(Paused);
        Assert.False(Main.PausePopup.activeSelf);
        Assert.True(Player.transform.position.x > x);
    }

    [Fact]
    public void Pause_Menu_LeavesTheRunForTheMenu()
    {
        StartRun();
        Click("Pause");

        Click("PauseMenu");
        GameHost.Wait(1);

        Assert.Equal("Menu", EngineHost.ActiveScene);
        Assert.Equal(UIMain.Screen.Menu, Main.CurrentScreen);
        // Leaving for the menu scene removes the player.
        Assert.Null(Player);
        Assert.False(Paused);
    }

    [Fact]
    public void Pause_Restart_StartsTheRunOver()
    {
        StartRun();
        GameHost.Wait(2);
        Click("Pause");

        Click("PauseRestart");
        GameHost.Wait(2);

        Assert.Equal(UIMain.Screen.Game, Main.CurrentScreen);
        Assert.False(Main.PausePopup.activeSelf);
        Assert.False(Paused);
        Assert.True(Player.transform.position.x < 0);
    }

    [Fact]
    public void Background_PausesMidRun_ButNotWhileDead()
    {
        Singleton<BoosterManager>.Instance.UpgradeLevel(BoosterType.Life);
        StartRun();
        // The life lets the player respawn; going to the background while still dead opens no
        // pause popup.
        Status.Dead();
        EngineHost.SetApplicationPause(true);
        GameHost.Wait(0.1f);
        Assert.False(Main.PausePopup.activeSelf);

        // Past the 0.6 s respawn the player is alive, so a background pause now opens the popup.
        GameHost.Wait(0.5f);
        EngineHost.SetApplicationPause(true);
        GameHost.Wait(0.1f);
        Assert.True(Main.PausePopup.activeSelf);
        Assert.True(Paused);

        Click("Continue");
        GameHost.Wait(1);
        EngineHost.SetApplicationPause(true);
        GameHost.Wait(0.1f);
        Assert.True(Main.PausePopup.activeSelf);
    }

    [Fact]
    public void PauseGameManager_ResumesWhenTheLastHoldLetsGo()
    {
        var pause = Singleton<PauseGameManager>.Instance;
        GameObject a = new GameObject("a"), b = new GameObject("b");

        // Each object holds its own pause; the game stays paused, with time scale 0, until the
        // last holder lets go.
        pause.TogglePause(true, a);
        pause.TogglePause(true, b);
        pause.TogglePause(false, a);
        Assert.True(pause.Paused);
        Assert.Equal(0, Time.timeScale);
        pause.TogglePause(false, b);
        Assert.False(pause.Paused);
        Assert.Equal(1, Time.timeScale);

        // A pause taken with no object ends on a release naming b, even though b holds nothing.
        pause.TogglePause(true);
        Assert.True(pause.Paused);
        pause.TogglePause(false, b);
        Assert.False(pause.Paused);

        pause.TogglePause(true, a);
        // A release with no object ends the pause that a holds.
        pause.TogglePause(false);
        Assert.False(pause.Paused);
        pause.TogglePause(true, b);
        pause.TogglePause(false, b);
        Assert.False(pause.Paused);
    }
}
