/*
 * Fills one platform with enemies, traps, coins, boosters and manga items placed at child anchor
 * points, and tracks which anchors are taken. On each enable it fetches its anchors, resets their
 * used flags and makes its collider a trigger. On disable it recycles everything spawned under its
 * three parent transforms. SetUp must run before the enemy, hang-object and sliding-trap spawns,
 * since those read the map references it stores. The anchor-based spawns share _usedPositions, so
 * none of them reuses an anchor another has taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformBehaviour : MonoBehaviour
{
    public Transform ObstaclesParent;
    public Transform CoinsParent;
    public Transform MangasParent;

    public Transform PlacePositionsParent;

    public Transform HangObstaclePos;
    public Transform SlidingTrapPos;

    /// <summary>
    /// Set by SpawnBigSlidingTrap and cleared on every enable.
    /// </summary>
    [System.NonSerialized] public bool BigSlidingTrapPlaced;
    [System.NonSerialized] public int MapObjectPosIndex;

    private Transform[] _placePositions;

    private MapBehaviour _mapBehaviour;
    private MapObjectBehaviour _mapObjectBehaviour;
    private BoxCollider2D _boxCollider2D;

    /// <summary>
    /// Once a ToggleTrigger call passes forcedChange true, later calls are ignored until OnDisable
    /// clears this flag.
    /// </summary>
    private bool _forcedChange;
    /// <summary>
    /// Runs parallel to _placePositions: true means an item already sits at that anchor.
    /// </summary>
    private bool[] _usedPositions;

    void Awake()
    {
        _boxCollider2D = GetComponentInChildren<BoxCollider2D>();
    }

    private void OnEnable()
    {
        // Anchors are fetched again on every enable, and the used array is rebuilt to match their
        // count.
        _placePositions = SingletonNotPersistent<MapsGeneratorManager>.Instance.GetPositions(PlacePositionsParent);
        _usedPositions = new bool[_placePositions.Length];

        BigSlidingTrapPlaced = false;

        ClearUsedPositions();

        // OnDisable has already cleared _forcedChange, so a lock left from the previous use cannot
        // block this call.
        ToggleTrigger(true);

        // The same null check guards the unsubscribe in OnDisable, so subscribing and
        // unsubscribing stay paired.
        if (SingletonNotPersistent<PlayerStatusBehaviour>.Instance != null)
        {
            SingletonNotPersistent<PlayerStatusBehaviour>.Instance.OnPlayerBackToLife += OnPlayerBackToLife;
        }
    }

    private void OnDisable()
    {
        // Clearing the lock here lets the next OnEnable set the trigger again.
        _forcedChange = false;

        // Every child of the three spawn parents is recycled, so a reused platform starts empty.
        for (int i = 0; i < ObstaclesParent.childCount; i++)
        {
            ObstaclesParent.GetChild(i).gameObject.Recycle();
        }

        for (int i = 0; i < CoinsParent.childCount; i++)
        {
            CoinsParent.GetChild(i).gameObject.Recycle();
        }

        for (int i = 0; i < MangasParent.childCount; i++)
        {
            MangasParent.GetChild(i).gameObject.Recycle();
        }

        if (SingletonNotPersistent<PlayerStatusBehaviour>.Instance != null)
        {
            SingletonNotPersistent<PlayerStatusBehaviour>.Instance.OnPlayerBackToLife -= OnPlayerBackToLife;
        }
    }

    public void SetUp(MapBehaviour mapBehaviour, MapObjectBehaviour mapObjectBehaviour, int posIndex)
    {
        _mapBehaviour = mapBehaviour;
        _mapObjectBehaviour = mapObjectBehaviour;
        MapObjectPosIndex = posIndex;
    }

    void OnPlayerBackToLife()
    {
        // A revived player gets the collider back as a trigger, unless a forced change has locked
        // it.
        ToggleTrigger(true); 
    }

    public void SpawnEnemy()
    {
        // The anchors are null until the first OnEnable.
        if (_placePositions == null)
            return;

        var pack = Config.SelectedGameStylesPack.PackType;
        // Makes at most one draw per anchor and stops at the first enemy placed; if every draw
        // hits a used or disallowed anchor, nothing spawns.
        for (int i = 0; i < _placePositions.Length; i++)
        {
            var randomArrayIndexes = MapGeneratorHelper.GetEnemyPlatformPosIndexes(pack);
            if (randomArrayIndexes.Length <= 0)
            {
                Debug.LogError("randomArrayIndexes length: 0!");
                break;
            }

            // The helper's first index is the lower bound and the upper bound is exclusive: with 6
            // anchors and a first index of 2, the draw is 2 to 5.
            var randomIndex = Random.Range(randomArrayIndexes[0], _placePositions.Length);
            if (_usedPositions[randomIndex])
                continue;

            if (!MapGeneratorHelper.CanPlaceEnemy(pack, randomIndex))
            {
                continue;
            }

            HandleSpawnEnemy(randomIndex);

            break;
        }
    }

    public void SpawnObstacle()
    {
    }

    public void SpawnHangObject()
    {
        // Placed at HangObstaclePos's local position; it does not mark any anchor as used.
        _mapBehaviour.TopHangObstaclePrefabs.Spawn(ObstaclesParent, HangObstaclePos.localPosition);
    }

    public void SpawnSlidingTrap()
    {
        GameObject obstaclePrefab = null;
        // The BW character style picks the BW prefab variant; the trap takes no anchor.
        if (StylesManager.GetCharStyle(_mapBehaviour.MapStyle) == CharStylePack.CharStyles.BW)
        {
            obstaclePrefab = Singleton<ResourceManager>.Instance.SlidingTrapBWPrefab;
        }
        else
        {
            obstaclePrefab = Singleton<ResourceManager>.Instance.SlidingTrapPrefab;
        }

        obstaclePrefab.Spawn(ObstaclesParent, SlidingTrapPos.localPosition);
    }

    public void SpawnBigSlidingTrap()
    {
        BigSlidingTrapPlaced = true;

        GameObject obstaclePrefab = null;
        if (StylesManager.GetCharStyle(_mapBehaviour.MapStyle) == CharStylePack.CharStyles.BW)
        {
            obstaclePrefab = Singleton<ResourceManager>.Instance.BigSlidingTrapBWPrefab;
        }
        else
        {
            obstaclePrefab = Singleton<ResourceManager>.Instance.BigSlidingTrapPrefab;
        }

        obstaclePrefab.Spawn(ObstaclesParent, SlidingTrapPos.localPosition);
    }

    private void HandleSpawnEnemy(int index, int enemyIndex = -1)
    {
        _usedPositions[index] = true;

        if (enemyIndex == -1)
        {
            // An enemyIndex of -1 means pick any prefab. For example, with prefabs [A, Fire, B],
            // drawing 1 leaves candidates {0, 2}, and the recursion spawns A or B.
            enemyIndex = Random.Range(0, _mapBehaviour.ObstaclePrefabs.Length);
        }

        // Fire enemies are never placed here: another prefab that is not one is chosen and the
        // method recurses; with none, nothing is placed. The position stays marked used either way.
        if (_mapBehaviour.ObstaclePrefabs[enemyIndex].GetComponent<EnemyFireBehaviour>() != null)
        {
            var allIndexes = new List<int>();
            for (int i = 0; i < _mapBehaviour.ObstaclePrefabs.Length; i++)
            {
                if (_mapBehaviour.ObstaclePrefabs[i].GetComponent<EnemyFireBehaviour>() == null)
                    allIndexes.Add(i);
            }
            allIndexes.Remove(enemyIndex);
            if (allIndexes.Count == 0)
                return;

            allIndexes.Shuffle();

            var randomEnemyIndex = allIndexes.RandomItem();
            HandleSpawnEnemy(index, randomEnemyIndex);

            return;
        }
        
        var go = _mapBehaviour.ObstaclePrefabs[enemyIndex].Spawn(ObstaclesParent);
        // World position is assigned after spawning, while the other spawns pass the anchor's
        // local position.
        go.transform.position = _placePositions[index].position;

        // The fight component may sit on the root or on a child, and whichever is found receives
        // the map object.
        if (go.GetComponent<ObstacleFightBehaviour>() != null)
        {
            go.GetComponent<ObstacleFightBehaviour>().SetUp(_mapObjectBehaviour);
        }
        else if (go.GetComponentInChildren<ObstacleFightBehaviour>() != null)
        {
            go.GetComponentInChildren<ObstacleFightBehaviour>().SetUp(_mapObjectBehaviour);
        }
    }

    public void SpawnCoin()
    {
        if (_placePositions == null)
            return;

        // Same bounded search as enemies, but over all anchors with no pack check; N anchors allow
        // only N draws, so a free anchor can be missed.
        for (int i = 0; i < _placePositions.Length; i++)
        {
            var randomIndex = Random.Range(0, _placePositions.Length);
            if (_usedPositions[randomIndex])
                continue;

            HandleSpawnCoin(randomIndex);

            break;
        }
    }

    public void SpawnBooster()
    {
        if (_placePositions == null)
            return;

        // Same bounded random search as SpawnCoin, placing one booster.
        for (int i = 0; i < _placePositions.Length; i++)
        {
            var randomIndex = Random.Range(0, _placePositions.Length);
            if (_usedPositions[randomIndex])
                continue;

            HandleSpawnBooster(randomIndex);

            break;
        }
    }

    public void SpawnMangaItem()
    {
        if (_placePositions == null)
            return;

        // Same bounded random search as SpawnCoin, placing one manga item.
        for (int i = 0; i < _placePositions.Length; i++)
        {
            var randomIndex = Random.Range(0, _placePositions.Length);
            if (_usedPositions[randomIndex])
                continue;

            HandleSpawnMangaItem(randomIndex);

            break;
        }
    }

    private void HandleSpawnCoin(int index)
    {
        _usedPositions[index] = true;

        Singleton<ResourceManager>.Instance.CoinPrefab.Spawn(CoinsParent, _placePositions[index].localPosition);
    }

    private void HandleSpawnBooster(int index)
    {
        _usedPositions[index] = true;

        GameObject boosterPrefab = null;

        // Picks one of four boosters using config weights; keys 1 to 4 come back as floats and are
        // cast to int to choose the prefab.
        WeightedRandomization.WeightedRandomizer<float> boosterRandomizer = new WeightedRandomization.WeightedRandomizer<float>();
        boosterRandomizer.AddOrUpdateWeight(1, Config.MagnetBooster4Weight);
        boosterRandomizer.AddOrUpdateWeight(2, Config.DoubleBooster4Weight);
        boosterRandomizer.AddOrUpdateWeight(3, Config.GodModeBooster4Weight);
        boosterRandomizer.AddOrUpdateWeight(4, Config.LifeBooster4Weight);

        var boosterType = (int)boosterRandomizer.GetNext();
        if (boosterType == 1)
        {
            boosterPrefab = Singleton<ResourceManager>.Instance.MagnetBoosterPrefab;
        }
        else if (boosterType == 2)
        {
            boosterPrefab = Singleton<ResourceManager>.Instance.DoubleBoosterPrefab;
        }
        else if (boosterType == 3)
        {
            boosterPrefab = Singleton<ResourceManager>.Instance.GodModeBoosterPrefab;
        }
        else if (boosterType == 4)
        {
            boosterPrefab = Singleton<ResourceManager>.Instance.LifeBoosterPrefab;
        }
        
        // Boosters go under CoinsParent, so OnDisable recycles them along with the coins.
        boosterPrefab.Spawn(CoinsParent, _placePositions[index].localPosition);
    }

    private void HandleSpawnMangaItem(int index)
    {
        _usedPositions[index] = true;

        Singleton<ResourceManager>.Instance.MangaItemPrefab.Spawn(MangasParent, _placePositions[index].localPosition);
    }

    /// <summary>
    /// Passing forcedChange true sets the value and then freezes it; OnDisable releases the freeze.
    /// </summary>
    public void ToggleTrigger(bool value, bool forcedChange = false)
    {
        if (_forcedChange)
            return;

        _forcedChange = forcedChange;
        _boxCollider2D.isTrigger = value;
    }

    public bool IsTrigger()
    {
        return _boxCollider2D.isTrigger;
    }

    private void ClearUsedPositions()
    {
        for (int i = 0; i < _usedPositions.Length; i++)
        {
            _usedPositions[i] = false;
        }
    }
}
