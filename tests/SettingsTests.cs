/*
 * Checks that the music, sounds and tutorial switches in settings act at once and are kept after a
 * restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    private static SoundManagerController Sounds => Singleton<SoundManagerController>.Instance;

    private static UISettingsScreenBehaviour Settings => Main.SettingsScreen.GetComponent<UISettingsScreenBehaviour>();

    private static bool Playing(AudioClip clip) => Sounds.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip == clip);

    [Fact]
    public void MusicAndSoundsToggles_TakeEffectAndAreKeptAfterAFreshStart()
    {
        GameHost.Wait(2);
        Click("Settings");
        // Clicking Music and Sounds mutes both; after a restart the menu and the click stay silent
        // and both toggles read isOn true.
        Click("Music");
        Click("Sounds");
        Assert.False(Playing(Sounds.MainMenuBackgroundMusic));

        GameHost.Start();
        GameHost.Wait(2);
        Assert.False(Playing(Sounds.MainMenuBackgroundMusic));
        Click("Settings");
        Assert.False(Playing(Sounds.ClickFx));
        Assert.True(Settings.MusicToggle.isOn);
        Assert.True(Settings.SoundsToggle.isOn);

        // Clicking them again brings back the music and the click sound.
        Click("Music");
        Click("Sounds");
        Click("SettingsBack");
        Assert.True(Playing(Sounds.MainMenuBackgroundMusic));
        Assert.True(Playing(Sounds.ClickFx));
    }

    [Fact]
    public void TutorialToggle_BringsTheTutorialBackForTheNextRun()
    {
        Singleton<SaveManager>.Instance.SaveTutorialCompleted();
        GameHost.Wait(2);
        Click("Settings");
        // With the tutorial saved as done the toggle is off; clicking it makes the next Play load
        // the tutorial's Grass map.
        Assert.False(Settings.TutorialToggle.isOn);
        Click("Tutorial");
        Click("SettingsBack");

        Click("Pack1");
        Click("Play");
        GameHost.Wait(2);
        Assert.Equal(MapStyle.Grass, SingletonNotPersistent<MapManager>.Instance.CurrentMapStyle);
    }
}
