using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new player (a fresh PlayerPrefs folder), through the example's scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string _prefs = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS_DIR", _prefs);
        UnityEngine.Random.InitState(1);
        Debug.Entries.Clear();
        GameHost.Start();
    }

    public void Dispose()
    {
        var exceptions = Debug.Entries.Where(e => e.StartsWith("Exception")).ToList();
        EngineHost.Reset();
        if (Directory.Exists(_prefs))
            Directory.Delete(_prefs, true);
        Assert.Empty(exceptions);
    }

    protected static UIMain Main => Singleton<UIMain>.Instance;

    protected static void Click(string name)
    {
        Assert.True(GameHost.Click(name), "nothing to click: " + name);
        GameHost.Wait(GameHost.FrameTime);
    }

    /// <summary>From the splash to a run of the first pack, past the tutorial unless asked for it.</summary>
    protected static void StartRun(bool tutorial = false)
    {
        if (!tutorial)
            Singleton<SaveManager>.Instance.SaveTutorialCompleted();
        GameHost.Wait(2);
        Click("Pack1");
        Click("Play");
        GameHost.Wait(2);
    }

    protected static PlayerMovement Player => UnityEngine.Object.FindObjectOfType<PlayerMovement>();
}
