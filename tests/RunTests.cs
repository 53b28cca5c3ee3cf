/*
 * Plays runs and checks the map layout, swipe controls, animation states, attacks, pickups,
 * boosters, upgrades, map completion, the win map, the tutorial and sound. Map and Style are read
 * from MapManager on each access, so after a style change they give the new map. Place moves the
 * player to a point on the ground line, Spawn drops a prefab relative to the player, RunSafely
 * lets time pass while holding the player at x = -12, and FinishMap walks the player through each
 * section's points in god mode. The internal helpers can be used by other test classes in the
 * assembly.
 */
using System.Linq;
using Lean;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Anim = PlayerAnimatorController.AnimationState;

public class RunTests : GameTest
{
    internal static MapBehaviour Map => SingletonNotPersistent<MapManager>.Instance.GetCurrentMap();
    internal static MapStyle Style => SingletonNotPersistent<MapManager>.Instance.CurrentMapStyle;
    internal static BoosterManager Boosters => Singleton<BoosterManager>.Instance;
    internal static ResourceManager Prefabs => Singleton<ResourceManager>.Instance;
    private static Anim State => Player.GetComponent<PlayerAnimatorController>().CurrentSkeletonAnimationState;
    private static SoundManagerController Sounds => Singleton<SoundManagerController>.Instance;

    /// <summary>
    /// Text and Alpha throw if the named object is not found.
    /// </summary>
    private static string Text(string name) => GameHost.Find(name).GetComponent<Text>().text;

    private static float Alpha(string name) => GameHost.Find(name).GetComponent<CanvasGroup>().alpha;

    /// <summary>
    /// GetComponentsInChildren skips inactive sources by default, so only sources on active objects
    /// count.
    /// </summary>
    private static bool Playing(AudioClip clip) => Sounds.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip == clip);

    /// <summary>
    /// Y and z are set to 0, so the player lands at y 0 even mid-jump.
    /// </summary>
    internal static void Place(float x) => Player.transform.position = new Vector3(x, 0, 0);

    /// <summary>
    /// The prefab spawns with no parent at the player's position plus (dx, dy); at x -12, dx 2 puts
    /// it at x -10.
    /// </summary>
    internal static GameObject Spawn(GameObject prefab, float dx, float dy = 0) =>
        prefab.Spawn(null, Player.transform.position + new Vector3(dx, dy, 0));

    private static GameObject SpawnEnemy(float dx) => Spawn(Map.ObstaclePrefabs[0], dx);

    /// <summary>Lets game time pass on the empty opening section, out of reach of the map's obstacles.</summary>
    internal static void RunSafely(float seconds)
    {
        // Each pass resets x to -12 and waits at most one unit: 2.5 waits 1, 1 and 0.5, and zero
        // or less waits nothing.
        for (; seconds > 0; seconds -= 1)
        {
            Place(-12);
            GameHost.Wait(Mathf.Min(seconds, 1));
        }
    }

    /// <summary>Takes the player in god mode over the ends and spawner triggers of each section left, to the map's end.</summary>
    internal static void FinishMap(int sections = 99)
    {
        // The map is read once, so the loop walks that map's sections even if finishing one
        // switches to a new map; empty slots are skipped.
        var map = Map;
        for (int i = 0; i < map.MapObjects.Count && i < sections; i++)
        {
            var section = map.MapObjects[i];
            if (section == null)
                continue;
            foreach (var t in new[] { section.Corners[0], section.LeftMapSpawnerTrigger.transform, section.RightMapSpawnerTrigger.transform, section.Corners[1] })
            {
                // Points go left corner, left trigger, right trigger, right corner; god mode is
                // set again before each jump, and each 0.1 wait lets that spot's triggers react.
                Boosters.ActivateBooster(BoosterType.GodMode);
                Place(t.position.x);
                GameHost.Wait(0.1f);
            }
        }
    }

    [Fact]
    public void Run_LaysOutTheMapFramesItFollowsThePlayerAndShowsThePercent()
    {
        StartRun();

        var map = Map;
        Assert.Equal(MapStyle.AttackOnTitans, Style);
        Assert.True(map.MapObjects[0].IsMiniMap);
        Assert.NotEmpty(map.MapObjects[1].GetComponentsInChildren<PlatformBehaviour>());
        Assert.NotEmpty(map.MapObjects[1].GetComponentsInChildren<CollectableBehaviour>());
        var frame = SingletonNotPersistent<FramesManager>.Instance.Frame;
        Assert.Equal(map.LeftWidthPointMap.position.x, frame.LeftCorner.transform.position.x);
        Assert.Equal(map.TopHeightPointMap.position.y, frame.TopCorner.transform.position.y);
        // The percent must rise over one unit, and the camera must lead the player by 2 to 4
        // units.
        int percent = int.Parse(Text("Percent"));
        GameHost.Wait(1);
        Assert.True(int.Parse(Text("Percent")) > percent);
        Assert.InRange(Camera.main.transform.position.x - Player.transform.position.x, 2, 4);
    }

    [Fact]
    public void Controls_SwipeUpJumpsDownSlidesAndDownInTheAirFallsFast()
    {
        StartRun();
        Place(-12);

        // Swiping down slides at above the minimum speed; releasing goes back to running.
        GameHost.Swipe(false);
        GameHost.Wait(0.5f);
        Assert.True(Player.Sliding);
        Assert.Equal(Anim.Slide, State);
        Assert.True(Player.Rigidbody2D.velocity.x > Config.MinMoovingSpeed);
        GameHost.Release();
        GameHost.Wait(0.3f);
        Assert.Equal(Anim.Run, State);

        // Swipe up lifts the player above y 1; a down swipe in the air brings it to y 0, to one
        // decimal place, and slides.
        GameHost.Swipe(true);
        GameHost.Release();
        GameHost.Wait(0.2f);
        Assert.True(Player.transform.position.y > 1);
        Assert.Equal(Anim.Jump, State);
        GameHost.Swipe(false);
        GameHost.Wait(0.3f);
        Assert.Equal(0, Player.transform.position.y, 1);
        Assert.True(Player.Sliding);
        Assert.Equal(Anim.Slide, State);

        // After another jump and slide, a down swipe in the air does not slide at once: one frame
        // later Sliding is false, and 0.3 later it is true.
        GameHost.Release();
        GameHost.Wait(0.3f);
        GameHost.Swipe(true);
        GameHost.Release();
        GameHost.Wait(0.2f);
        GameHost.Swipe(false);
        GameHost.Release();
        GameHost.Wait(1);
        GameHost.Swipe(true);
        GameHost.Release();
        GameHost.Wait(0.2f);
        GameHost.Swipe(false);
        GameHost.Wait(GameHost.FrameTime);
        Assert.False(Player.Sliding);
        GameHost.Wait(0.3f);
        Assert.True(Player.Sliding);

        GameHost.Release();
        Place(-12);
        // A platform 11 ahead and 3 up is reached by a jump; the player ends on it at y 3,
        // running.
        Spawn(Map.PlatformPrefab, 11, 3);
        GameHost.Swipe(true);
        GameHost.Release();
        GameHost.Wait(1.5f);
        Assert.Equal(3, Player.transform.position.y, 1);
        Assert.Equal(Anim.Run, State);
    }

    [Fact]
    public void Animations_AttackAndSlideHoldOffRunUntilTheirEntryEndsSlideRefusesAttackAndEachEventFiresOnce()
    {
        StartRun();
        Place(-12);
        // A short slide: after release Sliding is already false but the Slide animation still
        // plays its entry.
        GameHost.Swipe(false);
        GameHost.Wait(0.1f);
        GameHost.Release();
        GameHost.Wait(0.1f);
        Assert.False(Player.Sliding);
        Assert.Equal(Anim.Slide, State);

        // An attack then kills the enemy without replacing Slide, which gives way to Run within
        // 0.5; outside a slide the attack shows Attack, then Run 0.3 later.
        var enemy = SpawnEnemy(2);
        GameHost.AttackSwipe();
        GameHost.Wait(GameHost.FrameTime);
        Assert.False(enemy.activeSelf);
        Assert.Equal(Anim.Slide, State);
        GameHost.Wait(0.5f);
        Assert.Equal(Anim.Run, State);

        SpawnEnemy(2);
        GameHost.AttackSwipe();
        GameHost.Wait(0.1f);
        Assert.Equal(Anim.Attack, State);
        GameHost.Wait(0.3f);
        Assert.Equal(Anim.Run, State);

        // Over 3 units the step event must fire 12 to 15 times, so each step is counted once.
        int steps = 0;
        Player.GetComponent<PlayerAnimatorController>().OnStepTrigger += () => steps++;
        RunSafely(3);
        Assert.InRange(steps, 12, 15);
    }

    [Fact]
    public void Attack_SwipeAcrossAnEnemyShowsTheTrailKillsItAndPraises()
    {
        StartRun();
        Place(-12);
        // A finger pressed at three quarters of the width and mid height, then moved 100 pixels
        // down and left, draws the trail, which is gone on release.
        var start = new Vector2(Screen.width * 0.75f, Screen.height * 0.5f);
        LeanTouch.PressFinger(1, start);
        LeanTouch.MoveFinger(1, start - new Vector2(100, 100));
        Assert.NotNull(GameHost.Find("AttackTrail"));
        LeanTouch.ReleaseFinger(1);
        Assert.Null(GameHost.Find("AttackTrail"));

        var enemy = SpawnEnemy(2);
        GameHost.AttackSwipe();
        GameHost.Wait(GameHost.FrameTime);

        // A kill two units ahead switches to Attack within one frame, and one unit later the
        // praise text reads perfect at full opacity.
        Assert.False(enemy.activeSelf);
        Assert.Equal(Anim.Attack, State);
        GameHost.Wait(1);
        Assert.Equal("perfect", Text("AttackText"));
        Assert.Equal(1, Alpha("AttackText"));
    }

    [Fact]
    public void Attack_LeavesEnemiesOutOfReachOrWhileTheGameIsPaused()
    {
        StartRun();
        Place(-12);
        // An enemy six units ahead is out of reach, and while paused an attack neither kills nor
        // shows praise.
        var enemy = SpawnEnemy(6);
        GameHost.AttackSwipe();
        Assert.True(enemy.activeSelf);

        GameHost.Wait(0.25f);
        Click("Pause");
        GameHost.AttackSwipe();
        Assert.True(enemy.activeSelf);
        Assert.Equal("", Text("AttackText"));
    }

    [Fact]
    public void Collect_CoinsFlyToTheCounterTwiceAsManyWithDoubleAndMangaCounts()
    {
        StartRun();
        Place(-12);

        Spawn(Prefabs.CoinPrefab, 1);
        GameHost.Wait(1.5f);
        Assert.Equal("1", Text("CoinAmount"));

        Place(-12);
        // The double booster comes before the second coin, so that coin counts 2 for a total of 3,
        // while the manga counts 1; both totals are also saved.
        Spawn(Prefabs.DoubleBoosterPrefab, 1);
        Spawn(Prefabs.CoinPrefab, 2);
        Spawn(Prefabs.MangaItemPrefab, 3);
        GameHost.Wait(1.5f);

        Assert.Equal("3", Text("CoinAmount"));
        Assert.Equal("1", Text("MangaAmount"));
        Assert.Equal(3, Singleton<SaveManager>.Instance.LoadCoins());
        Assert.Equal(1, Singleton<SaveManager>.Instance.LoadMangas());
    }

    [Fact]
    public void Boosters_MagnetGodModeAndLifeWorkWithTimersOnTheGameScreen()
    {
        StartRun();
        Place(-12);
        // Boosters are met at 1, 1.5 and 2 units ahead, the coin sits 3 up, and the enemy at 5
        // must end inactive.
        Spawn(Prefabs.MagnetBoosterPrefab, 1);
        Spawn(Prefabs.GodModeBoosterPrefab, 1.5f);
        Spawn(Prefabs.LifeBoosterPrefab, 2);
        Spawn(Prefabs.CoinPrefab, 4, 3);
        var enemy = SpawnEnemy(5);
        GameHost.Wait(1.5f);

        Assert.Equal("1", Text("CoinAmount"));
        Assert.False(enemy.activeSelf);
        // God mode shows the line sprite and the stars, the life booster fills the first heart,
        // and both timers show.
        Assert.True(Player.GetComponent<PlayerStatusBehaviour>().IsGodMode);
        Assert.Equal(1, GameHost.Find("Line").GetComponent<SpriteRenderer>().color.a);
        Assert.True(GameHost.Find("Stars").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(GameHost.Find("Heart1").GetComponent<UIHeart>().Empty);
        Assert.Equal(1, Alpha("MagnetTimer"));
        Assert.Equal(1, Alpha("GodModeTimer"));

        // After 8 more units the magnet and god mode are over: timer hidden, magnet object gone,
        // stars stopped, line clear.
        RunSafely(8);
        Assert.Equal(0, Alpha("MagnetTimer"));
        Assert.Null(GameHost.Find("Magnet"));
        Assert.False(GameHost.Find("Stars").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(0, GameHost.Find("Line").GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void Boosters_RunOnGameTimeNotWhilePausedAndPickingAgainStartsOver()
    {
        StartRun();
        // The magnet is expected on after 7.5 running units plus a 10-unit pause and off one unit
        // later, so the paused units are not counted.
        Boosters.ActivateBooster(BoosterType.Magnet);
        RunSafely(5);
        Click("Pause");
        GameHost.Wait(10);
        Click("Continue");
        RunSafely(2.5f);
        Assert.True(Boosters.IsBoosterActive(BoosterType.Magnet));
        RunSafely(1);
        Assert.False(Boosters.IsBoosterActive(BoosterType.Magnet));

        // With a second double pickup 6 units in, the booster is still on 6 units after it and off
        // by 3 more.
        Boosters.ActivateBooster(BoosterType.Double);
        RunSafely(6);
        Boosters.ActivateBooster(BoosterType.Double);
        RunSafely(6);
        Assert.True(Boosters.IsBoosterActive(BoosterType.Double));
        Assert.Equal(1, Alpha("DoubleTimer"));
        RunSafely(3);
        Assert.False(Boosters.IsBoosterActive(BoosterType.Double));

        // Picked again at 0.2, the magnet timer still shows 0.1 past its full time from the first
        // pickup.
        Boosters.ActivateBooster(BoosterType.Magnet);
        RunSafely(0.2f);
        Boosters.ActivateBooster(BoosterType.Magnet);
        RunSafely(Boosters.GetTime(BoosterType.Magnet) - 0.1f);
        Assert.Equal(1, Alpha("MagnetTimer"));
    }

    [Fact]
    public void Upgrades_CostMoreEachLevelLengthenTheBoosterAddLivesAndStopAtTheMaxLevel()
    {
        Singleton<SaveManager>.Instance.SaveTutorialCompleted();
        GameHost.Wait(2);
        // With 4000 coins each upgrade shows the next listed price; after the last one the buy
        // button is gone and 300 is left, so the prices add up to 3700, and at the max level the
        // magnet lasts 16.
        Singleton<CoinsManager>.Instance.AddCoins(4000);
        Click("Shop");

        foreach (var price in Config.BoosterUpgradePrices)
        {
            Assert.Equal(price.ToString(), GameHost.Find("UpgradeMagnet").transform.Find("Price").GetComponent<Text>().text);
            Click("BuyMagnet");
        }

        Assert.Null(GameHost.Find("BuyMagnet"));
        Assert.Equal(300, Singleton<CoinsManager>.Instance.Coins.Value);
        Assert.Equal(Config.MaxBoosterLevel, Singleton<SaveManager>.Instance.LoadBoosterLevel(BoosterType.Magnet));
        Assert.Equal(16, Boosters.GetTime(BoosterType.Magnet));

        // One bought life gives the next run 2 lives with the first heart full.
        Click("BuyLife");
        Click("ShopClose");
        Click("Pack1");
        Click("Play");
        GameHost.Wait(2);
        Assert.Equal(2, Boosters.GetBooster(BoosterType.Life).CurrentAmount.Value);
        Assert.False(GameHost.Find("Heart1").GetComponent<UIHeart>().Empty);
    }

    [Fact]
    public void FinishMap_OpensTheNextStyleWithTransformationAndSavesProgress()
    {
        StartRun();
        int best = 0;
        SingletonNotPersistent<MapPercentManager>.Instance.OnUpdatePercent += percent => best = System.Math.Max(best, percent);
        FinishMap();

        Assert.InRange(best, 95, 100);
        // After the percent reaches 95 to 100, the run moves straight into the next style, with
        // the transformation, the matching character style, its object and its music.
        Assert.Equal(MapStyle.Naruto, Style);
        Assert.NotNull(GameHost.Find("TransformationAnimation"));
        GameHost.Wait(0.5f);
        Assert.Equal(CharStyle.Naruto, Player.GetComponent<PlayerSwitchStyle>().CurrentStyle);
        Assert.NotNull(GameHost.Find("Naruto"));
        Assert.True(Playing(Sounds.NarutoBackgroundMusic));
        var top = GameHost.Find("BackgroundTop").transform.position;
        // The top background sits 10 right of and 5 above the new map's corner, and the frame
        // follows the new map.
        Assert.Equal(Map.LeftWidthPointMap.position.x + 10, top.x);
        Assert.Equal(Map.TopHeightPointMap.position.y + 5, top.y);
        Assert.Equal(Map.LeftWidthPointMap.position.x, SingletonNotPersistent<FramesManager>.Instance.Frame.LeftCorner.transform.position.x);

        // Back in the menu through pause, the finished style's successor is open and the one after
        // it still locked.
        Click("Pause");
        Click("PauseMenu");
        GameHost.Wait(1);
        Click("Pack1");
        Assert.False(GameHost.Find("Naruto").transform.Find("Locked").gameObject.activeSelf);
        Assert.True(GameHost.Find("Pokemon").transform.Find("Locked").gameObject.activeSelf);
    }

    [Fact]
    public void FinishLastStyle_LeadsToTheWinMapWhoseEndFadesBackToTheMenu()
    {
        // Selecting the pack's last style makes finishing it lead to the win map, and its number
        // is saved as last completed.
        Singleton<SaveManager>.Instance.SaveSelectedStyle(MapStyle.FullMetal, GameStylesPack.GameStylePack.GameStylesPack1);
        StartRun();
        FinishMap();

        Assert.Equal(MapStyle.Win, Style);
        GameHost.Wait(0.5f);
        Assert.True(Playing(Sounds.WinBackgroundMusic));
        Assert.Equal(1, Alpha("WinAnimation"));
        Assert.Equal((int)MapStyle.FullMetal, Singleton<SaveManager>.Instance.LoadLastCompletedGameStyle(GameStylesPack.GameStylePack.GameStylesPack1));

        // Finishing the win map fades back to the menu within 3 units: the player and the Black
        // object are gone and the menu music plays.
        FinishMap();
        GameHost.Wait(3);
        Assert.Equal(UIMain.Screen.Menu, Main.CurrentScreen);
        Assert.Null(Player);
        Assert.Null(GameHost.Find("Black"));
        Assert.True(Playing(Sounds.MainMenuBackgroundMusic));
    }

    [Fact]
    public void Tutorial_ShowsHintsRespawnsWithoutUsingALifeAndIsSavedWhenFinished()
    {
        StartRun(tutorial: true);
        Assert.Equal(MapStyle.Grass, Style);
        Assert.NotNull(GameHost.Find("JumpHint"));

        // The tutorial runs on the Grass map with a jump hint; left alone the player dies within
        // 0.5 and respawns by 1.0 near x -13 with the one life unspent.
        GameHost.Wait(0.5f);
        Assert.True(Player.GetComponent<PlayerStatusBehaviour>().IsDead);
        GameHost.Wait(0.5f);
        Assert.False(Player.GetComponent<PlayerStatusBehaviour>().IsDead);
        Assert.Equal(-13, Player.transform.position.x, 0);
        Assert.Equal(1, Boosters.GetBooster(BoosterType.Life).CurrentAmount.Value);
        Assert.False(Player.GetComponent<PlayerStatusBehaviour>().IsImmortal);

        // Past x 10 the slide hint shows; finishing saves the tutorial as done and goes on to the
        // style a new run starts with, with no attack hint.
        Place(10);
        GameHost.Wait(0.1f);
        Assert.NotNull(GameHost.Find("SlideHint"));
        FinishMap();

        Assert.True(Singleton<SaveManager>.Instance.LoadTutorialCompleted());
        Assert.Equal(MapStyle.AttackOnTitans, Style);
        Assert.Null(GameHost.Find("AttackHint"));
    }

    [Fact]
    public void Sound_MusicFollowsTheStyleEffectsAreRecycledAndPauseHoldsBoth()
    {
        StartRun();
        Place(-12);
        // The run plays the chibi music; a jump's effect stays in StoredSounds while paused, with
        // the music stopped.
        Assert.True(Playing(Sounds.ChibiBackgroundMusic));

        GameHost.Swipe(true);
        GameHost.Release();
        var jump = Sounds.StoredSounds.Single(s => s.GetComponent<AudioSource>().clip == Sounds.JumpFx);
        Click("Pause");
        GameHost.Wait(1);
        Assert.False(Playing(Sounds.ChibiBackgroundMusic));
        Assert.Contains(jump, Sounds.StoredSounds);

        // After continuing, the music resumes and the jump effect is deactivated and dropped from
        // the list; quitting through the pause menu switches to the menu music.
        Click("Continue");
        GameHost.Wait(1);
        Assert.True(Playing(Sounds.ChibiBackgroundMusic));
        Assert.False(jump.gameObject.activeSelf);
        Assert.DoesNotContain(jump, Sounds.StoredSounds);

        Click("Pause");
        Click("PauseMenu");
        GameHost.Wait(1);
        Assert.True(Playing(Sounds.MainMenuBackgroundMusic));
        Assert.False(Playing(Sounds.ChibiBackgroundMusic));
    }
}
