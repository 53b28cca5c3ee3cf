using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lean;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: registers the scenes, runs frames and turns a player's actions (clicks,
/// toggles, swipes) into the engine's input. Shared by the console program and the tests.
/// </summary>
public static class GameHost
{
    public const float FrameTime = 1f / 30f;

    /// <summary>Resets the engine, registers the scenes and loads the menu.</summary>
    public static void Start()
    {
        EngineHost.Reset();
        _shownUrls = _shownShares = _shownAds = _shownEffects = 0;
        EngineHost.RegisterScene("Menu", MenuScene.Create);
        EngineHost.RegisterScene("Volume1", () => LevelScene.Create(GameStylesPack.GameStylePack.GameStylesPack1));
        EngineHost.RegisterScene("Volume2", () => LevelScene.Create(GameStylesPack.GameStylePack.GameStylesPack2));
        SceneManager.LoadScene("Menu");
        EngineHost.Step(FrameTime);
    }

    public static void Wait(float seconds)
    {
        EngineHost.Run(seconds, FrameTime);
    }

    /// <summary>Active objects with that name, the newest first.</summary>
    public static GameObject Find(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.name == name)?.gameObject;
    }

    /// <summary>Clicks the active object of that name, as a tap on it would.</summary>
    public static bool Click(string name)
    {
        var go = Find(name);
        var handler = go?.GetComponent<IPointerClickHandler>();
        if (handler == null)
            return false;
        handler.OnPointerClick(new PointerEventData { hovered = new List<GameObject> { go } });
        return true;
    }

    public static bool SetToggle(string name, bool isOn)
    {
        var toggle = Find(name)?.GetComponent<Toggle>();
        if (toggle == null)
            return false;
        toggle.isOn = isOn;
        return true;
    }

    /// <summary>Taps a style tile on the style selection screen.</summary>
    public static bool TapStyle(MapStyle style)
    {
        var tile = UnityEngine.Object.FindObjectsOfType<UIGameStyle>().FirstOrDefault(t => t.Style == style);
        if (tile == null)
            return false;
        tile.OnPointerClick(new PointerEventData { hovered = new List<GameObject> { tile.gameObject } });
        return true;
    }

    /// <summary>A finger on the left half of the screen moving up or down (it stays down until Release).</summary>
    public static void Swipe(bool up)
    {
        var start = new Vector2(Screen.width * 0.25f, Screen.height * 0.5f);
        LeanTouch.PressFinger(0, start);
        LeanTouch.MoveFinger(0, start + new Vector2(0, up ? 200 : -200));
    }

    public static void Release()
    {
        LeanTouch.ReleaseFinger(0);
    }

    /// <summary>
    /// A swipe that starts on the right half of the screen and crosses the nearest enemy ahead of the
    /// player (or empty space when there is none).
    /// </summary>
    public static void AttackSwipe()
    {
        var camera = Camera.main;
        var player = UnityEngine.Object.FindObjectOfType<PlayerMovement>();
        var enemy = UnityEngine.Object.FindObjectsOfType<ObstacleFightBehaviour>()
            .Where(e => e.transform.position.x > player.transform.position.x - 1)
            .OrderBy(e => e.transform.position.x).FirstOrDefault();
        Vector2 target = enemy != null
            ? (Vector2)camera.WorldToScreenPoint(enemy.transform.position + new Vector3(0, 0.75f, 0))
            : new Vector2(Screen.width * 0.75f, Screen.height * 0.5f);
        var start = new Vector2(Math.Max(target.x + 150, Screen.width * 0.5f + 10), target.y + 150);
        LeanTouch.PressFinger(1, start);
        LeanTouch.MoveFinger(1, target + (target - start));
        LeanTouch.ReleaseFinger(1);
    }

    private static int _shownUrls;
    private static int _shownShares;
    private static int _shownAds;
    private static int _shownEffects;

    /// <summary>
    /// What a player would see: the screen, open popups and their texts, balances, what opened outside
    /// the game (mail, store, sharing, ads) since the last call, and the run.
    /// </summary>
    public static string Show()
    {
        var main = Singleton<UIMain>.Instance;
        var sb = new StringBuilder();
        sb.AppendLine("Screen: " + (main.CurrentScreen?.ToString() ?? "-") + (Find("SplashImage") != null ? " (splash)" : "")
            + (Singleton<UILoadingBehaviour>.Instance.Loading ? " (loading)" : ""));
        sb.AppendLine("Coins: " + Singleton<CoinsManager>.Instance.Coins + "  Manga: " + Singleton<MangaItemManager>.Instance.Mangas);
        foreach (var popup in main.CurrentPopups)
            Describe(sb, "Popup " + popup, Find(popup + "Popup"));
        if (main.CurrentScreen != null)
            Describe(sb, "On screen", Find(main.CurrentScreen + "Screen"));
        var tiles = UnityEngine.Object.FindObjectsOfType<UIGameStyle>().OrderBy(t => t.transform.position.x).ToList();
        if (tiles.Count > 0)
        {
            var frame = SingletonNotPersistent<UISelectPackScreen>.Instance.SelectingFrameImage.position;
            sb.AppendLine("Styles: " + string.Join(", ", tiles.Select(t => t.Style + " (" + (t.OpenStyleLockAnimGo.activeInHierarchy ? "to open"
                : t.transform.Find("Locked").gameObject.activeSelf ? "locked" : "open") + (Vector3.Distance(t.transform.position, frame) < 0.5f ? ", selected)" : ")"))));
        }

        var outside = Application.OpenedUrls.Skip(_shownUrls).Select(url => "opened " + url)
            .Concat(Facebook.Unity.FB.SharedLinks.Skip(_shownShares).Select(link => "shared " + link))
            .Concat(UnityEngine.Advertisements.Advertisement.Shown.Skip(_shownAds).Select(ad => "ad " + ad)).ToList();
        _shownUrls = Application.OpenedUrls.Count;
        _shownShares = Facebook.Unity.FB.SharedLinks.Count;
        _shownAds = UnityEngine.Advertisements.Advertisement.Shown.Count;
        if (outside.Count > 0)
            sb.AppendLine("Outside the game: " + string.Join("; ", outside));

        var sounds = Singleton<SoundManagerController>.Instance;
        var music = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.loop && a.clip != null).OrderBy(a => !a.isPlaying).FirstOrDefault();
        var effects = AudioSource.PlayedEffects.Skip(_shownEffects).ToList();
        _shownEffects = AudioSource.PlayedEffects.Count;
        sb.AppendLine("Sound: music " + (!sounds.MusicEnabled ? "off" : music == null ? "none" : music.clip.name + (music.isPlaying ? "" : " (paused)"))
            + "; effects " + (effects.Count > 0 ? string.Join(", ", effects) : sounds.SoundsEnabled ? "none" : "off"));

        var player = UnityEngine.Object.FindObjectOfType<PlayerMovement>();
        if (player != null)
        {
            var status = player.GetComponent<PlayerStatusBehaviour>();
            var animator = player.GetComponent<PlayerAnimatorController>();
            var boosters = Enum.GetValues(typeof(BoosterType)).Cast<BoosterType>().Where(t => Singleton<BoosterManager>.Instance.IsBoosterActive(t));
            var p = player.transform.position;
            sb.AppendLine($"Run: map {SingletonNotPersistent<MapManager>.Instance.CurrentMapStyle}, {Find("Percent")?.GetComponent<Text>()?.text ?? "?"}%, "
                + $"lives {Singleton<BoosterManager>.Instance.GetBooster(BoosterType.Life).CurrentAmount}, boosters [{string.Join(", ", boosters)}]");
            sb.AppendLine($"Player: x {p.x:0.0} y {p.y:0.0}, speed {player.Rigidbody2D.velocity.x:0.0}, {animator.CurrentSkeletonAnimationState}"
                + (player.Sliding ? ", sliding" : "") + (status.IsDead ? ", dead" : "") + (status.IsImmortal ? ", shield" : "")
                + (status.IsGodMode ? ", god mode" : "") + (Find("TransformationAnimation") != null ? ", transforming" : "")
                + (Singleton<PauseGameManager>.Instance.Paused ? ", paused" : ""));
            sb.AppendLine("Ahead: " + Ahead(p.x));
            var hint = SingletonNotPersistent<UITutorialBehaviour>.Instance.Hints.FirstOrDefault(h => h.activeSelf);
            if (hint != null)
                sb.AppendLine("Tutorial: " + hint.GetComponent<Text>().text);
        }
        return sb.ToString();
    }

    /// <summary>
    /// What the camera shows ahead of the player, nearest first: each thing with its distance in x (a
    /// range for platforms and gaps in the ground) and its height where it is off the ground.
    /// </summary>
    private static string Ahead(float playerX)
    {
        float right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
        var seen = new List<(float Distance, string Text)>();
        var ground = new List<Bounds>();
        foreach (var collider in UnityEngine.Object.FindObjectsOfType<Collider2D>())
        {
            var b = collider.bounds;
            var item = collider.GetComponent<CollectableBehaviour>();
            string kind = item != null ? (item.Type == CollectableBehaviour.ItemType.Booster ? item.BoosterType + " booster" : item.Type.ToString().ToLower())
                : !collider.CompareTag("Obstacle") ? null
                : collider.GetComponent<ObstacleFightBehaviour>() != null ? (collider.GetComponent<EnemyFireBehaviour>() != null ? "fire enemy" : "enemy")
                : collider.name.Contains("SlidingTrap") ? "sliding trap" : collider.name.StartsWith("Hang") ? "hanging obstacle" : "block";
            if (collider.CompareTag("Ground") && collider.enabled)
                ground.Add(b);
            else if (collider.CompareTag("Platform") && b.max.x > playerX && b.min.x < right)
                seen.Add((b.min.x - playerX, $"platform {b.min.x - playerX:+0.0;-0.0}..{b.max.x - playerX:0.0} y {b.max.y:0.#}"));
            else if (kind != null && collider.transform.position.x > playerX && collider.transform.position.x < right)
            {
                var at = collider.transform.position;
                seen.Add((at.x - playerX, $"{kind} {at.x - playerX:+0.0}" + (Math.Abs(at.y) > 0.1f ? $" y {at.y:0.#}" : "")));
            }
        }
        float from = playerX;
        foreach (var b in ground.OrderBy(b => b.min.x).Append(new Bounds(new Vector3(right, 0, 0), Vector3.zero)))
        {
            if (b.min.x > from + 0.05f && from < right)
                seen.Add((from - playerX, $"gap {from - playerX:+0.0}..{Math.Min(b.min.x, right) - playerX:0.0}"));
            from = Math.Max(from, b.max.x);
        }
        return seen.Count > 0 ? string.Join(", ", seen.OrderBy(s => s.Distance).Select(s => s.Text)) : "nothing";
    }

    private static void Describe(StringBuilder sb, string title, GameObject root)
    {
        if (root == null)
            return;
        var items = new List<string>();
        foreach (var component in root.GetComponentsInChildren<Component>())
        {
            if (component is Text text && text.text.Length > 0 && text.transform.parent?.GetComponent<Button>() == null)
                items.Add("\"" + text.text + "\"");
            else if (component is Button button)
                items.Add("[" + button.name + (button.interactable ? "" : " off") + "]");
            else if (component is Toggle toggle)
                items.Add("(" + toggle.name + (toggle.isOn ? " on" : " off") + ")");
            else if (component is Transform mark && mark.name == "RewardGot")
                items.Add("(RewardGot)");
        }
        sb.AppendLine(title + ": " + string.Join(" ", items));
    }
}
