/*
 * Builds one horizontal level as a chain of segments placed left to right, each followed by a
 * separator. GenerateAllMapObjects shifts the bound markers by the map position and places a start
 * segment, which is either the tutorial segment or a mini segment, then a separator and the first
 * regular segment. Segment triggers then drive the rest: OnMapLeftTriggerEntered adds the next
 * segment, and OnMapRightTriggerEntered recycles one three places back. Every spawner reads and
 * advances the shared right edge _rightLastMapObjCornerRight. When the closing mini segment is
 * placed, the caller's callback runs and the right bound marker is moved to the level's end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapBehaviour : MonoBehaviour 
{
    public MapStyle MapStyle;
    [HideInInspector] public GameStyle GameStyleSettings;
    public TriggerEndMapBehaviour TriggerEndMapBehaviour;
    public BoxCollider2D GodModeBoxCollider2d;
    /// <summary>
    /// X offset, relative to the map position, at which the start segment (tutorial or mini) is
    /// placed.
    /// </summary>
    public const float MiniMapStartPosX = -15f;
    /// <summary>
    /// Distance the right bound marker is pulled back from the right edge of the last segment.
    /// </summary>
    private const float MinusEndMapCorner = 3f;

    [Header("Map Size")]
    public Transform LeftWidthPointMap;
    public Transform RightWidthPointMap;
    public Transform BottomHeightPointMap;
    public Transform TopHeightPointMap;

    [Header("Map Generator")]
    public GameObject PlatformPrefab;
    public GameObject MiniMapObjPrefab;
    public GameObject MapObjPrefab;
    public GameObject SeparatorPrefab;
    public GameObject[] ObstaclePrefabs;
    public GameObject TopHangObstaclePrefabs;
    public Transform MapObjectsParent;
    public Transform SeparatorsParent;

    [Header("Win Map")]
    public Transform GroundPositionsParent;
    
    /// <summary>
    /// Number of regular segments for this style, read in Awake from the currently selected style
    /// pack; it stays 0 if that pack has no entry for MapStyle.
    /// </summary>
    private int _longMapObjCount;
    private int _mapObjectCountWithMiniObj;
    private List<GameObject> _spawnedSeparators = new List<GameObject>();
    /// <summary>
    /// Right edge of the last placed piece, shared by all spawners: each new piece starts here and
    /// then moves it further right.
    /// </summary>
    private Vector2 _rightLastMapObjCornerRight;
    /// <summary>
    /// Index handed to the next spawned segment. MapObjects is only appended to and recycled slots
    /// are set to null, so a segment's index stays equal to its list position.
    /// </summary>
    private int _currentMapObjectIndex;
    private Vector2 _mapPos;
    /// <summary>
    /// Set by GenerateAllMapObjects and invoked once, when the closing mini segment is spawned.
    /// </summary>
    private Action _onMapSpawned = () => { };
    private bool _lastMapObjSpawned;
    private bool _hasTutorialObject;
    private MapObjectBehaviour _tutorialObjectBehaviour;
    /// <summary>
    /// Armed by GenerateAllMapObjects so that CalculateLength runs once, after the first regular
    /// segment exists.
    /// </summary>
    private bool _onceAfterMapObjSpawned;
    
    public List<MapObjectBehaviour> MapObjects = new List<MapObjectBehaviour>();

    //-- Unity Fuctuions ----------------------------------------------------------------------------
    private void Awake()
    {
        // Both lookups must run before GenerateAllMapObjects, because SpawnObjects reads the count
        // and the style settings.
        SetLongMapObjCount();
        SetGameStyle();
    }


    private void Start()
    {
        // Only win maps place coins, one at each child of GroundPositionsParent.
        if (MapStyle == MapStyle.Win)
        {
            SpawnWinMapCoins();
        }
    }

    //-- Private Fuctuions --------------------------------------------------------------------------
    private void OnHandleMapSpawned()
    {
        // The right bound is moved to the level's end only after the last segment has set the
        // right edge.
        PlaceRightWidthPointMap();
    }

    //-- Public Fuctuions ---------------------------------------------------------------------------
    public MapObjectBehaviour GetNextMapObjectBehaviour(MapObjectBehaviour mapObjBehaviour)
    {
        MapObjectBehaviour nextMapObjBehaviour = null;
        // When the segment is not in the list, FindIndex gives -1, so the check below returns the
        // first entry. A recycled slot can also return null.
        int currMapObjBehIndex = MapObjects.FindIndex(mpObjBeh => mpObjBeh == mapObjBehaviour);
        if (currMapObjBehIndex + 1 <= MapObjects.Count - 1)
        {
            nextMapObjBehaviour = MapObjects[currMapObjBehIndex + 1];
        }

        return nextMapObjBehaviour;
    }


    /// <summary>
    /// Returns the right-most respawn point left of the player, skipping recycled slots.
    /// When none is found, the tutorial point is used if it exists, else Vector3.zero.
    /// </summary>
    public Vector3 GetNearestResPos(float playerXPos)
    {
        // Vector3.zero is returned when no point lies left of the player and there is no tutorial
        // segment.
        Vector3 nearestResPos = Vector3.zero;
        bool found = false;
        for (int i = 0; i < MapObjects.Count; i++)
        {
            if (MapObjects[i] == null)
                continue;

            Transform resPos = MapObjects[i].RessurationPoint;
            // The comparison is strict, so a point at exactly the player's x is not a candidate.
            if (playerXPos > resPos.position.x)
            {
                if (!found || nearestResPos.x < resPos.position.x)
                {
                    nearestResPos = resPos.position;
                    found = true;
                }
            }
        }

        if (!found && _hasTutorialObject)
        {
            nearestResPos = _tutorialObjectBehaviour.RessurationPoint.position;
        }

        return nearestResPos;
    }


    public float GetWidth()
    {
        return Vector2.Distance(RightWidthPointMap.position, LeftWidthPointMap.position);
    }


    public float GetHeight()
    {
        return Vector2.Distance(TopHeightPointMap.position, BottomHeightPointMap.position);
    }


    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so any prefab index can be picked;
    /// the array must not be empty.
    /// </summary>
    public GameObject GetRandomObstaclePrefab()
    {
        return ObstaclePrefabs[UnityEngine.Random.Range(0, ObstaclePrefabs.Length)];
    }


    public void GenerateAllMapObjects(Vector2 newMapPos, Action onMapSpawned)
    {
        // Total count is the regular segments plus two: the start segment and the closing mini
        // segment. For example, a StyleLength of 5 gives 7.
        _mapObjectCountWithMiniObj = _longMapObjCount + 2;
        _mapPos = newMapPos;
        _onMapSpawned = onMapSpawned;
        _currentMapObjectIndex = 0;
        _onceAfterMapObjSpawned = true;
        _lastMapObjSpawned = false;

        // The offset is added to each marker's current position, so each call assumes the markers
        // are still at their unshifted layout.
        LeftWidthPointMap.transform.position = new Vector2(newMapPos.x + LeftWidthPointMap.transform.position.x,
            newMapPos.y + LeftWidthPointMap.transform.position.y);

        TopHeightPointMap.transform.position = new Vector2(newMapPos.x + TopHeightPointMap.transform.position.x,
            newMapPos.y + TopHeightPointMap.transform.position.y);

        BottomHeightPointMap.transform.position = new Vector2(newMapPos.x + BottomHeightPointMap.transform.position.x,
            newMapPos.y + BottomHeightPointMap.transform.position.y);

        RightWidthPointMap.transform.position = new Vector2(
            newMapPos.x + RightWidthPointMap.transform.position.x,
            newMapPos.y + RightWidthPointMap.transform.position.y);

        SpawnStartMapObjects();
    }


    private void SpawnStartMapObjects()
    {
        // The tutorial segment replaces the start mini segment only on grass maps while the
        // tutorial is not completed. CalculateLength repeats this test to decide which length it
        // reports.
        if (!Singleton<SaveManager>.Instance.LoadTutorialCompleted() && MapStyle == MapStyle.Grass)
        {
            var spawnedobj = Singleton<ResourceManager>.Instance.TutorialMapObjectPrefab.Spawn(parent: MapObjectsParent);
            spawnedobj.transform.position = new Vector2(MiniMapStartPosX + _mapPos.x, _mapPos.y);
            
            MapObjectBehaviour mpTutorialObjBehaviour = spawnedobj.GetComponent<MapObjectBehaviour>();
            mpTutorialObjBehaviour.SetInfo(this, _currentMapObjectIndex);

            MapObjects.Add(mpTutorialObjBehaviour);
            _tutorialObjectBehaviour = mpTutorialObjBehaviour;
            _hasTutorialObject = true;
            // The next separator starts at the tutorial segment's right corner, with y fixed to
            // the map's y.
            _rightLastMapObjCornerRight = new Vector2(mpTutorialObjBehaviour.Corners[1].position.x, _mapPos.y);
            _currentMapObjectIndex++;
        }
        else
        {
            SpawnMiniMap(true);
        }

        // Index 0 then separator 0 then index 1 is the pattern that keeps separator i just right
        // of segment i, which OnMapRightTriggerEntered relies on when it recycles both at one
        // index.
        SpawnSeparator();
        SpawnMapObject();
    }


    public void PlaceRightWidthPointMap()
    {
        RightWidthPointMap.transform.position = new Vector2(_rightLastMapObjCornerRight.x - MinusEndMapCorner,
            RightWidthPointMap.transform.position.y);
    }


    private void SetLongMapObjCount()
    {
        GameStylesPack currentStylePack = Config.SelectedGameStylesPack;
        for (int i = 0; i < currentStylePack.Styles.Count; i++)
        {
            if (currentStylePack.Styles[i].Style == MapStyle)
            {
                // No break, so if a pack lists the style twice, the last entry wins.
                _longMapObjCount = currentStylePack.Styles[i].StyleLength;
            }
        }
    }


    private void SetGameStyle()
    {
        // Unlike SetLongMapObjCount, this scans all packs and keeps the first matching style.
        for (int j = 0; j < Singleton<SettingsGameManager>.Instance.GameStylesPacks.Count; j++)
        {
            for (int k = 0; k < Singleton<SettingsGameManager>.Instance.GameStylesPacks[j].Styles.Count; k++)
            {
                GameStyle style = Singleton<SettingsGameManager>.Instance.GameStylesPacks[j].Styles[k];
                if (style.Style == MapStyle)
                {
                    GameStyleSettings = style;
                    
                    return;
                }
            }
        }
    }


    private void SpawnWinMapCoins()
    {
        for (int i = 0; i < GroundPositionsParent.childCount; i++)
        {
            Singleton<ResourceManager>.Instance.CoinPrefab.Spawn(parent: MapObjectsParent, localPosition: GroundPositionsParent.GetChild(i).localPosition);
        }
    }


    public void OnMapLeftTriggerEntered(MapObjectBehaviour mpObjBehaviour)
    {
        int mapObjBehaviourIndex = mpObjBehaviour.GetIndex();
        // This ignores a trigger from a segment more than one step behind the newest. For example,
        // after segment 1 has spawned segment 2, the current index is 3 and a second trigger on 1
        // gives 3 - 1 = 2, so nothing is spawned twice.
        if (_currentMapObjectIndex - mapObjBehaviourIndex > 1)
            return;

        // With a count of 7 (StyleLength 5), triggers on indexes 1 to 4 spawn regular segments 2
        // to 5. A trigger on 5 fails this test but passes the next one, so it spawns mini segment
        // 6 and sets the last-spawned flag.
        if (mapObjBehaviourIndex + 1 < _mapObjectCountWithMiniObj - 1)
        {
            SpawnSeparator();
            SpawnMapObject();
        }
        else if (mapObjBehaviourIndex + 1 >= _mapObjectCountWithMiniObj - 2 && !_lastMapObjSpawned)
        {
            SpawnSeparator();
            SpawnMiniMap(false);
        }
    }


    public void OnMapRightTriggerEntered(MapObjectBehaviour mpObjBehaviour)
    {
        int mapObjBehaviourIndex = mpObjBehaviour.GetIndex();
        if (MapObjects.Count - 1 < mapObjBehaviourIndex)
            return;

        if (MapObjects[mapObjBehaviourIndex] == null)
            return;

        // Only segments at least three places behind the triggering one are removed, so the
        // trigger on index 3 recycles index 0.
        if (mapObjBehaviourIndex - 3 < 0)
            return;

        int currBehIndex = mapObjBehaviourIndex - 3;

        if (MapObjects[currBehIndex] != null && MapObjects[currBehIndex].gameObject != null)
        {
            MapObjects[currBehIndex].gameObject.Recycle();
            MapObjects[currBehIndex] = null;
            // The separator with the same index is the one just right of the removed segment.
            _spawnedSeparators[currBehIndex].Recycle();
            _spawnedSeparators[currBehIndex] = null;
        }
    }


    private void SpawnMiniMap(bool isMapChanged)
    {
        GameObject spawnedobj;
        MapObjectBehaviour mapOBjectBehaviour;

        if (isMapChanged)
        {
            // The start mini segment goes at the fixed start x and does not end the level.
            spawnedobj = MiniMapObjPrefab.Spawn(parent: MapObjectsParent);
            mapOBjectBehaviour = spawnedobj.GetComponent<MapObjectBehaviour>();

            spawnedobj.transform.position = new Vector2(MiniMapStartPosX + _mapPos.x, _mapPos.y);
        }
        else
        {
            spawnedobj = MiniMapObjPrefab.Spawn(parent: MapObjectsParent);
            mapOBjectBehaviour = spawnedobj.GetComponent<MapObjectBehaviour>();

            // This is the absolute x gap between the previous right edge and the new segment's
            // left corner as read right after spawning. For example, an edge at 20 and a corner at
            // -5 give x = 25, which puts the corner on the edge only when the pivot starts at 0.
            float width = Mathf.Max(_rightLastMapObjCornerRight.x, mapOBjectBehaviour.Corners[0].position.x) -
                          Mathf.Min(_rightLastMapObjCornerRight.x, mapOBjectBehaviour.Corners[0].position.x);

            spawnedobj.transform.position = new Vector2(width, _mapPos.y);
        }

        mapOBjectBehaviour.SetInfo(this, _currentMapObjectIndex);
        MapObjects.Add(mapOBjectBehaviour);
        _rightLastMapObjCornerRight = new Vector2(mapOBjectBehaviour.Corners[1].position.x, _mapPos.y);

        // Only the closing mini segment marks the level finished, fires the callback and places
        // the right bound.
        if (!isMapChanged)
        {
            _lastMapObjSpawned = true;
            _onMapSpawned();
            OnHandleMapSpawned();
        }

        _currentMapObjectIndex++;
    }


    private void SpawnMapObject()
    {
        var spawnedobj = MapObjPrefab.Spawn(parent: MapObjectsParent);
        MapObjectBehaviour mpObjBehaviour = spawnedobj.GetComponent<MapObjectBehaviour>();
        
        // Same placement as the closing mini segment: the new x is the gap between the previous
        // right edge and the freshly spawned left corner.
        float width = Mathf.Max(_rightLastMapObjCornerRight.x, mpObjBehaviour.Corners[0].position.x) -
                      Mathf.Min(_rightLastMapObjCornerRight.x, mpObjBehaviour.Corners[0].position.x);
        spawnedobj.transform.position = new Vector2(width, _mapPos.y);

        _rightLastMapObjCornerRight = new Vector2(mpObjBehaviour.Corners[1].position.x, _mapPos.y);

        mpObjBehaviour.SetInfo(this, _currentMapObjectIndex);
        MapObjects.Add(mpObjBehaviour);
        // Content is filled in only after SetInfo, so the segment already knows its map and index.
        SpawnObjects(mpObjBehaviour);
        _currentMapObjectIndex++;
        
        if (_onceAfterMapObjSpawned)
        {
            _onceAfterMapObjSpawned = false;
            CalculateLength();
        }
    }


    private void SpawnSeparator()
    {
        var separator = SeparatorPrefab.Spawn(parent: SeparatorsParent);
        _spawnedSeparators.Add(separator);
        // Each separator sits at the previous right edge and advances it by its collider's full
        // width (extents times two). For example, an edge at 20 with a 2-unit collider gives 22.
        separator.transform.position = _rightLastMapObjCornerRight;
        _rightLastMapObjCornerRight =
            new Vector2(separator.GetComponent<BoxCollider2D>().bounds.extents.x * 2 + separator.transform.position.x, _mapPos.y);
    }


    private void SpawnObjects(MapObjectBehaviour mpObjBehaviour)
    {
        // Mini segments get no platforms, traps, enemies or coins.
        if (mpObjBehaviour.IsMiniMap)
            return;

        int mangaAmount = 0;
        // Chance of one manga item per segment is MangaAmount spread over the regular segments.
        // For example, 2 over 5 gives 0.4, and Random.Range(0, 101) yields 0 to 100, so values
        // below 40 (40 of 101) spawn one item.
        float rangeManga = (float)GameStyleSettings.MangaAmount / _longMapObjCount;

        bool canSpawnManga = UnityEngine.Random.Range(0, 101) < rangeManga * 100f;
        if (canSpawnManga)
        {
            mangaAmount++;
        }
        
        mpObjBehaviour.SpawnPlatforms(GameStyleSettings.PratformsAmountPercent);
        mpObjBehaviour.SpawnHangObjects(GameStyleSettings.HangObjectsAmountPercent);
        mpObjBehaviour.SpawnSlidingTraps(GameStyleSettings.SlidingTrapsAmountPercent);
        mpObjBehaviour.SpawnBosters(GameStyleSettings.BoostersAmountPercent);
        mpObjBehaviour.SpawnManga(mangaAmount);
        
        // - Ennemies -------------------------------------------------
        mpObjBehaviour.SpawnEnemies(GameStyleSettings.EnemiesAmountPercent);
        mpObjBehaviour.SpawnCoins(GameStyleSettings.CoinsAmountPercent);
    }
    
    
    /// <summary>
    /// Needs MapObjects[0], MapObjects[1] and separator 0, which is why it runs right after the
    /// first regular segment.
    /// </summary>
    private void CalculateLength()
    {
        float startMpObjLength = 0;
        float midMpObjLength = 0;
        float miniMpObjLength = 0;
        float separatorLength = 0;
        
        if (!Singleton<SaveManager>.Instance.LoadTutorialCompleted() && MapStyle == MapStyle.Grass)
        {
            var posMiniMapStart = MapObjects[0].Corners[1].position;
            startMpObjLength = posMiniMapStart.x - MapObjects[0].Corners[0].position.x;
        }
        else
        {
            var posMiniMapStart = MapObjects[0].Corners[1].position;
            miniMpObjLength = posMiniMapStart.x - MapObjects[0].Corners[0].position.x;
        }

        // The first regular segment is taken as the width of every middle segment.
        var posMiddleMapStart = MapObjects[1].Corners[1].position;
        midMpObjLength = posMiddleMapStart.x - MapObjects[1].Corners[0].position.x;
        separatorLength = _spawnedSeparators[0].GetComponent<BoxCollider2D>().bounds.size.x;
        SingletonNotPersistent<MapPercentManager>.Instance.SetLengths(this, miniMpObjLength, midMpObjLength, separatorLength, _longMapObjCount, startMpObjLength);
    }
}
