using System.Collections.Generic;
using AchievementsSuite;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lays out the maps of the run one after another: each finished style saves its progress and is
/// followed by the next style of the pack, and the Win map follows the last one.
/// </summary>
public class MapManager : SingletonNotPersistent<MapManager>
{
    /// <summary>
    /// One map prefab per style of the pack, plus Grass and Win.
    /// </summary>
    public List<MapBehaviour> MapPrefabs;

    public MapStyle CurrentMapStyle { get; private set; }

    private MapBehaviour _currentMap;
    private MapBehaviour _prevMap;

    public MapBehaviour GetCurrentMap()
    {
        return _currentMap;
    }

    public MapBehaviour GetPrevMap()
    {
        return _prevMap;
    }

    public void StartMap(MapStyle style)
    {
        _currentMap = SpawnMap(style, Vector2.zero);
        CurrentMapStyle = style;
        SingletonNotPersistent<FramesManager>.Instance.SetUpFrame(false);

        if (style == MapStyle.Grass)
        {
            SingletonNotPersistent<UITutorialBehaviour>.Instance.Activate();
        }

        SingletonNotPersistent<PlayerSwitchStyle>.Instance.ChangeStyle(style);
        PlayMusic(style);
    }

    /// <summary>
    /// Called by the map's end trigger. A map can end only once, while it is the current one.
    /// </summary>
    public void OnMapEnd(MapBehaviour map)
    {
        if (map != _currentMap)
            return;

        if (map.MapStyle == MapStyle.Win)
        {
            FinishGame();
            return;
        }

        GameStylesPack pack = Config.SelectedGameStylesPack;
        if (map.MapStyle == MapStyle.Grass)
        {
            Singleton<SaveManager>.Instance.SaveTutorialCompleted();
            SingletonNotPersistent<UITutorialBehaviour>.Instance.Deactivate();
        }
        else
        {
            Singleton<SaveManager>.Instance.SaveCompleteGameStyle((int)map.MapStyle, pack.PackType);
        }

        AchievementsSuiteManager.UpdateMeasurer(MeasurerType.PassLevelsWithoutDeath, 1);

        MapStyle nextStyle = GetNextStyle(map.MapStyle, pack);
        // The next map's opening section starts at the right corner of this map's closing section.
        var lastCorner = map.MapObjects[map.MapObjects.Count - 1].Corners[1].position;
        var nextMap = SpawnMap(nextStyle, new Vector2(lastCorner.x - MapBehaviour.MiniMapStartPosX, 0));

        if (_prevMap != null)
        {
            Destroy(_prevMap.gameObject);
        }

        _prevMap = _currentMap;
        _currentMap = nextMap;
        CurrentMapStyle = nextStyle;

        SingletonNotPersistent<FramesManager>.Instance.SetUpFrame(false);
        SingletonNotPersistent<BackgroundMapChangeManager>.Instance.StickToMap();
        SingletonNotPersistent<TransformationAnimationBehaviour>.Instance.StartAnimation(() =>
        {
            SingletonNotPersistent<PlayerSwitchStyle>.Instance.ChangeStyle(nextStyle);
            PlayMusic(nextStyle);
        });

        if (nextStyle == MapStyle.Win)
        {
            SingletonNotPersistent<UIGameScreen>.Instance.EnableWinAnimation();
        }
    }

    private MapBehaviour SpawnMap(MapStyle style, Vector2 position)
    {
        MapBehaviour map = Instantiate(MapPrefabs.Find(prefab => prefab.MapStyle == style), transform);
        // Like the map's corner points, the Win map's coin spots are laid out from the map's start.
        foreach (Transform spot in map.GroundPositionsParent)
        {
            spot.localPosition += (Vector3)position;
        }

        map.gameObject.SetActive(true);
        map.GenerateAllMapObjects(position, () => OnMapSpawned(map));
        return map;
    }

    /// <summary>
    /// The closing section is laid out: the end trigger, off until now, goes at its end and the
    /// frame closes on the right.
    /// </summary>
    private void OnMapSpawned(MapBehaviour map)
    {
        var closing = map.MapObjects[map.MapObjects.Count - 1];
        map.TriggerEndMapBehaviour.transform.position = closing.Corners[1].position;
        map.TriggerEndMapBehaviour.gameObject.SetActive(true);
        map.PlaceRightWidthPointMap();

        if (map == _currentMap)
        {
            SingletonNotPersistent<FramesManager>.Instance.SetUpFrame(true);
        }
    }

    /// <summary>
    /// After the tutorial comes the selected style; after the last style of the pack, the Win map.
    /// </summary>
    private MapStyle GetNextStyle(MapStyle style, GameStylesPack pack)
    {
        if (style == MapStyle.Grass)
            return Singleton<SaveManager>.Instance.LoadSelectedMapStyle(pack.PackType);

        int index = pack.Styles.FindIndex(gameStyle => gameStyle.Style == style);
        return index + 1 < pack.Styles.Count ? pack.Styles[index + 1].Style : MapStyle.Win;
    }

    private void PlayMusic(MapStyle style)
    {
        if (style == MapStyle.Win)
            Singleton<SoundManagerController>.Instance.PlayWinBackgroundMusic();
        else
            Singleton<SoundManagerController>.Instance.PlayBackgroundMusic(style);
    }

    /// <summary>
    /// The end of the Win map fades to black and goes back to the menu, which fades back in.
    /// </summary>
    private void FinishGame()
    {
        Singleton<LogTimingManager>.Instance.StopTimer();
        var resources = SingletonNotPersistent<GameManager>.Instance.ResourcesPerGame;
        Singleton<AnalyticsManager>.Instance.EndProgressionEvent(MapStyle.Win, true, resources.Deaths,
            resources.SpentManga, resources.Videos, resources.LivesUsed,
            (long)Singleton<LogTimingManager>.Instance.TimePassed, resources.EarnedManga, resources.EarnedCoins);

        Singleton<UIBlackImageManager>.Instance.ToBlack(() =>
        {
            SceneManager.LoadScene("Menu");
            Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.Menu);
        });
    }
}
