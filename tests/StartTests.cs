/*
 * Checks that a fresh start shows the splash image, then after two units the menu with its
 * background music and no splash.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void Start_ShowsTheSplashThenTheMenuWithItsMusic()
    {
        Assert.NotNull(GameHost.Find("SplashImage"));

        GameHost.Wait(2);

        Assert.Null(GameHost.Find("SplashImage"));
        Assert.Equal(UIMain.Screen.Menu, Main.CurrentScreen);
        var sounds = Singleton<SoundManagerController>.Instance;
        Assert.Contains(sounds.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip == sounds.MainMenuBackgroundMusic);
    }
}
