/*
 * Builds one map segment by spawning platforms and then placing coins, manga items, boosters,
 * enemies, hanging objects and sliding traps on those platforms and on ground markers; the segment
 * is emptied when disabled. OnEnable gathers the ground markers and allocates occupancy arrays for
 * platform slots and ground slots. SetInfo and then SpawnPlatforms have to run before the other
 * passes. Their platform branches pick from the platforms SpawnPlatforms stored, and the ground
 * checks read its platform occupancy. Every ground placement marks one shared array, so a slot
 * filled by one pass is skipped by later passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapObjectBehaviour : MonoBehaviour
{
    public bool IsMiniMap;
    /// <summary>
    /// Corners[1] is read by MapObjectHandleBooster as the x where the god-mode floor ends when
    /// this is the last map object of the current map.
    /// </summary>
    public Transform[] Corners;
    public Transform[] PlatformPositions;

    public Transform PlatformsParent;
    public Transform GroundObstaclesParent;
    public Transform GroundCoinsParent;
    public Transform GroundMangasParent;

    public Transform PlatformPositionsParent;
    public Transform GroundPositionsParent;

    public MapSpawnerTrigger LeftMapSpawnerTrigger;
    public MapSpawnerTrigger RightMapSpawnerTrigger;

    public Transform RessurationPoint;

    [HideInInspector]
    public List<bool> UsedUndestroyableObstaclesPositions = new List<bool>();
    /// <summary>
    /// Set from this object's own EdgeCollider2D in Awake. MapObjectHandleBooster reads its first
    /// point's y to set the god-mode floor height.
    /// </summary>
    [HideInInspector]
    public EdgeCollider2D EdgeCollider2D;

    [HideInInspector]
    public MapBehaviour MapBehaviour;

    /// <summary>
    /// Children of GroundPositionsParent in child order, gathered on each OnEnable for non-mini
    /// maps. Every ground slot index in the spawn passes indexes this array.
    /// </summary>
    private Transform[] _groundPositions;
    /// <summary>
    /// Has one entry per PlatformPositions slot, recording whether a platform was spawned there and
    /// which PlatformBehaviour it is. MapGeneratorHelper reads it to decide which ground slots may
    /// be used, and the sliding trap pass reads it per platform.
    /// </summary>
    private SpawnedPlatformPosition[] _usedPlatformPositions;
    /// <summary>
    /// Parallel to _groundPositions. The spawn passes only ever set entries to true, so a ground
    /// slot filled by a coin, manga item, booster or enemy is refused by later passes.
    /// </summary>
    private bool[] _usedGroundPositions;

    private int _index;

    /// <summary>
    /// Holds platforms in the order SpawnPlatforms created them. The platform branches of the other
    /// passes index this list, not PlatformPositions.
    /// </summary>
    private List<PlatformBehaviour> _generatedPlatforms = new List<PlatformBehaviour>();

    private void Awake()
    {
        EdgeCollider2D = GetComponent<EdgeCollider2D>();
    }

    /// <summary>
    /// Mini maps skip gathering ground markers and allocating the occupancy arrays, and the spawn
    /// passes depend on both, but trigger forwarding is still wired for them.
    /// </summary>
    private void OnEnable()
    {
        if (!IsMiniMap)
        {
            _groundPositions = SingletonNotPersistent<MapsGeneratorManager>.Instance.GetPositions(GroundPositionsParent);

            // New arrays on every enable start all slots as free. ResetAll on disable recycles the
            // spawned objects but leaves these arrays as they were.
            _usedPlatformPositions = new SpawnedPlatformPosition[PlatformPositions.Length];
            _usedGroundPositions = new bool[_groundPositions.Length];
        }

        LeftMapSpawnerTrigger.OnTriggerEntered += OnTriggerEntered;
        RightMapSpawnerTrigger.OnTriggerEntered += OnTriggerEntered;
    }

    private void OnDisable()
    {
        LeftMapSpawnerTrigger.OnTriggerEntered -= OnTriggerEntered;
        RightMapSpawnerTrigger.OnTriggerEntered -= OnTriggerEntered;

        ResetAll();
    }

    /// <summary>
    /// SpawnPlatforms reads the platform prefab from MapBehaviour, and trigger forwarding calls
    /// into it, so this must be set first. The index is only stored and handed back by GetIndex.
    /// </summary>
    public void SetInfo(MapBehaviour mapBehaviour, int index)
    {
        MapBehaviour = mapBehaviour;
        _index = index;
    }

    private void ClearUsedUndestroyableObstaclesPositions()
    {
        UsedUndestroyableObstaclesPositions.Clear();
    }

    /// <summary>
    /// The target is the ceiling of slot count times percent: 8 slots at 0.3 gives ceil(2.4) = 3.
    /// Slots are drawn without repetition, and a slot already marked spawned still uses up one of
    /// the attempts, so fewer platforms than the target can result.
    /// </summary>
    public void SpawnPlatforms(float percent)
    {
        int maxAmount = Mathf.CeilToInt(PlatformPositions.Length * percent);

        int leftAmount = maxAmount;

        List<int> tempPosIndexes = new List<int>();
        for (int i = 0; i < PlatformPositions.Length; i++)
        {
            tempPosIndexes.Add(i);
        }

        for (int i = 0; i < leftAmount; i++)
        {
            int posIndex = Random.Range(0, tempPosIndexes.Count);
            int randomIndex = tempPosIndexes[posIndex];

            tempPosIndexes.RemoveAt(posIndex);

            if (!CanPlacePlatform(randomIndex, _usedPlatformPositions))
                continue;

            GameObject platformGo = MapBehaviour.PlatformPrefab.Spawn(PlatformsParent, PlatformPositions[randomIndex].localPosition);
            var platformBehaviour = platformGo.GetComponent<PlatformBehaviour>();

            // Marking the slot here is what the ground checks and the sliding trap pass rely on.
            // SetUp hands the slot index to the platform.
            _usedPlatformPositions[randomIndex].SetSpawned(platformBehaviour);
            platformBehaviour.SetUp(MapBehaviour, this, randomIndex);

            _generatedPlatforms.Add(platformBehaviour);

            maxAmount--;
            if (maxAmount <= 0)
                break;
        }
    }

    /// <summary>
    /// The budget counts three spots per platform slot plus one per ground marker: 4 slots and 6
    /// markers at 0.25 give ceil(18 × 0.25) = ceil(4.5) = 5. Each attempt draws without repetition
    /// from either the ground or the generated platforms. An attempt that finds its list empty or
    /// its slot refused is spent without spawning.
    /// </summary>
    public void SpawnCoins(float percent)
    {
        int maxAmount = Mathf.CeilToInt((PlatformPositions.Length * 3 + _groundPositions.Length) * percent);

        int leftAmount = maxAmount;

        List<int> tempPlatformsPosIndexes = new List<int>();
        List<int> tempGroundPosIndexes = new List<int>();

        for (int i = 0; i < _generatedPlatforms.Count; i++)
        {
            tempPlatformsPosIndexes.Add(i);
        }

        for (int i = 0; i < _groundPositions.Length; i++)
        {
            tempGroundPosIndexes.Add(i);
        }

        bool[] comedPlatforms = new bool[_generatedPlatforms.Count];

        for (int i = 0; i < leftAmount; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so this is 0 or 1 with
            // equal odds. A 1 picks a ground marker and a 0 picks a platform.
            int randomFirst = Random.Range(0, 2);

            if (randomFirst > 0)
            {
                if (tempGroundPosIndexes.Count == 0)
                    continue;

                int posIndex = Random.Range(0, tempGroundPosIndexes.Count);
                int randomIndex = tempGroundPosIndexes[posIndex];

                tempGroundPosIndexes.RemoveAt(posIndex);

                // A marker is refused if an earlier placement filled it, or if MapGeneratorHelper
                // rules it out from which platform slots hold platforms.
                if (_usedGroundPositions[randomIndex] || !MapGeneratorHelper.CanSpawnOnGround(randomIndex, _usedPlatformPositions))
                    continue;

                maxAmount--;

                HandleSpawnCoin(randomIndex);
            }
            else
            {
                if (tempPlatformsPosIndexes.Count == 0)
                    continue;

                int posIndex = Random.Range(0, tempPlatformsPosIndexes.Count);
                int randomIndex = tempPlatformsPosIndexes[posIndex];

                tempPlatformsPosIndexes.RemoveAt(posIndex);

                if (comedPlatforms[randomIndex])
                    continue;

                comedPlatforms[randomIndex] = true;

                maxAmount--;

                // A platform gets at most one SpawnCoin call per pass, since its index leaves the
                // list once drawn.
                _generatedPlatforms[randomIndex].SpawnCoin();
            }

            if (maxAmount <= 0)
                break;
        }
    }

    /// <summary>
    /// Tries to place amount items. The attempt bound is fixed at three per platform slot plus one
    /// per ground marker, so 4 slots and 6 markers allow 18 attempts. The loop stops once amount
    /// placements succeed, and zero returns at once.
    /// </summary>
    public void SpawnManga(int amount)
    {
        int maxAmount = Mathf.CeilToInt((PlatformPositions.Length * 3 + _groundPositions.Length));

        int leftAmount = amount;

        if (leftAmount == 0)
            return;

        List<int> tempPlatformsPosIndexes = new List<int>();
        List<int> tempGroundPosIndexes = new List<int>();

        for (int i = 0; i < _generatedPlatforms.Count; i++)
        {
            tempPlatformsPosIndexes.Add(i);
        }

        for (int i = 0; i < _groundPositions.Length; i++)
        {
            tempGroundPosIndexes.Add(i);
        }

        bool[] comedPlatforms = new bool[_generatedPlatforms.Count];

        for (int i = 0; i < maxAmount; i++)
        {
            int randomFirst = Random.Range(0, 2);

            if (randomFirst > 0)
            {
                if (tempGroundPosIndexes.Count == 0)
                    continue;

                int posIndex = Random.Range(0, tempGroundPosIndexes.Count);
                int randomIndex = tempGroundPosIndexes[posIndex];

                tempGroundPosIndexes.RemoveAt(posIndex);

                if (_usedGroundPositions[randomIndex] || !MapGeneratorHelper.CanSpawnOnGround(randomIndex, _usedPlatformPositions))
                    continue;

                leftAmount--;

                HandleSpawnMangaItem(randomIndex);
            }
            else
            {
                if (tempPlatformsPosIndexes.Count == 0)
                    continue;

                int posIndex = Random.Range(0, tempPlatformsPosIndexes.Count);
                int randomIndex = tempPlatformsPosIndexes[posIndex];

                tempPlatformsPosIndexes.RemoveAt(posIndex);

                if (comedPlatforms[randomIndex])
                    continue;

                comedPlatforms[randomIndex] = true;

                leftAmount--;

                _generatedPlatforms[randomIndex].SpawnMangaItem();
            }

            if (leftAmount <= 0)
                break;
        }
    }

    /// <summary>
    /// Spawns at most one booster, and only if an integer roll in 0–99 is below percent × 100. For
    /// percent 0.2, rolls 0–19 pass, a 20% chance. The attempt bound uses the coin budget formula.
    /// </summary>
    public void SpawnBosters(float percent)
    {
        int maxAmount = Mathf.CeilToInt((PlatformPositions.Length * 3 + _groundPositions.Length) * percent);


        bool randomSpawn = Random.Range(0, 100) < percent * 100;
        int leftAmount = 0;

        if (!randomSpawn)
            return;

        leftAmount = 1;

        List<int> tempPlatformsPosIndexes = new List<int>();
        List<int> tempGroundPosIndexes = new List<int>();

        for (int i = 0; i < _generatedPlatforms.Count; i++)
        {
            tempPlatformsPosIndexes.Add(i);
        }

        for (int i = 0; i < _groundPositions.Length; i++)
        {
            tempGroundPosIndexes.Add(i);
        }

        bool[] comedPlatforms = new bool[_generatedPlatforms.Count];

        for (int i = 0; i < maxAmount; i++)
        {
            var rnd = new WeightedRandomization.WeightedRandomizer<float>();
            rnd.AddOrUpdateWeight(1, 0.3f);
            rnd.AddOrUpdateWeight(2, 0.7f);

            // Value 1 (weight 0.3) picks a ground marker and value 2 (weight 0.7) picks a
            // platform.
            int boostPos = (int)rnd.GetNext();

            if (boostPos == 1)
            {
                if (tempGroundPosIndexes.Count == 0)
                    continue;

                int posIndex = Random.Range(0, tempGroundPosIndexes.Count);
                int randomIndex = tempGroundPosIndexes[posIndex];

                tempGroundPosIndexes.RemoveAt(posIndex);

                if (_usedGroundPositions[randomIndex] || !MapGeneratorHelper.CanSpawnOnGround(randomIndex, _usedPlatformPositions))
                    continue;

                leftAmount--;

                HandleSpawnBooster(randomIndex);
            }
            else
            {
                if (tempPlatformsPosIndexes.Count == 0)
                    continue;

                int posIndex = Random.Range(0, tempPlatformsPosIndexes.Count);
                int randomIndex = tempPlatformsPosIndexes[posIndex];

                tempPlatformsPosIndexes.RemoveAt(posIndex);

                if (comedPlatforms[randomIndex])
                    continue;

                comedPlatforms[randomIndex] = true;

                leftAmount--;

                _generatedPlatforms[randomIndex].SpawnBooster();
            }

            if (leftAmount <= 0)
                break;
        }
    }

    /// <summary>
    /// Uses the coin budget formula as both target and attempt bound. Ground slots go through the
    /// separate CanSpawnEnemyOnGround check.
    /// </summary>
    public void SpawnEnemies(float percent)
    {
        int maxAmount = Mathf.CeilToInt((PlatformPositions.Length * 3 + _groundPositions.Length) * percent);

        int leftAmount = maxAmount;

        List<int> tempPlatformsPosIndexes = new List<int>();
        List<int> tempGroundPosIndexes = new List<int>();

        for (int i = 0; i < _generatedPlatforms.Count; i++)
        {
            tempPlatformsPosIndexes.Add(i);
        }

        for (int i = 0; i < _groundPositions.Length; i++)
        {
            tempGroundPosIndexes.Add(i);
        }

        bool[] comedPlatforms = new bool[_generatedPlatforms.Count];

        for (int i = 0; i < maxAmount; i++)
        {
            int randomFirst = Random.Range(0, 2);

            if (randomFirst > 0)
            {
                if (tempGroundPosIndexes.Count == 0)
                    continue;

                int posIndex = Random.Range(0, tempGroundPosIndexes.Count);
                int randomIndex = tempGroundPosIndexes[posIndex];

                tempGroundPosIndexes.RemoveAt(posIndex);

                if (_usedGroundPositions[randomIndex] || !MapGeneratorHelper.CanSpawnEnemyOnGround(randomIndex, _usedPlatformPositions))
                    continue;

                _usedGroundPositions[randomIndex] = true;

                leftAmount--;

                HandleSpawnEnemy(randomIndex);
            }
            else
            {
                if (tempPlatformsPosIndexes.Count == 0)
                    continue;

                int posIndex = Random.Range(0, tempPlatformsPosIndexes.Count);
                int randomIndex = tempPlatformsPosIndexes[posIndex];

                tempPlatformsPosIndexes.RemoveAt(posIndex);

                if (comedPlatforms[randomIndex])
                    continue;

                comedPlatforms[randomIndex] = true;

                leftAmount--;

                _generatedPlatforms[randomIndex].SpawnEnemy();
            }

            if (leftAmount <= 0)
                break;
        }
    }

    /// <summary>
    /// The budget is ceil(platform slots × 3 × percent), so 5 slots at 0.2 give 3. Only generated
    /// platforms are used, with no occupancy check, and once the list is empty the remaining
    /// attempts pass without spawning.
    /// </summary>
    public void SpawnHangObjects(float percent)
    {
        int maxAmount = Mathf.CeilToInt(PlatformPositions.Length * 3 * percent);

        int leftAmount = maxAmount;

        List<int> tempPlatformsPosIndexes = new List<int>();

        for (int i = 0; i < _generatedPlatforms.Count; i++)
        {
            tempPlatformsPosIndexes.Add(i);
        }

        for (int i = 0; i < leftAmount; i++)
        {
            if (tempPlatformsPosIndexes.Count == 0)
                continue;

            int posIndex = Random.Range(0, tempPlatformsPosIndexes.Count);
            int randomIndex = tempPlatformsPosIndexes[posIndex];

            tempPlatformsPosIndexes.RemoveAt(posIndex);

            maxAmount--;

            _generatedPlatforms[randomIndex].SpawnHangObject();

            if (maxAmount <= 0)
                break;
        }
    }

    public void SpawnSlidingTraps(float percent)
    {
        int maxAmount = Mathf.CeilToInt(PlatformPositions.Length * percent);

        int leftAmount = maxAmount;

        List<int> tempPlatformsPosIndexes = new List<int>();

        for (int i = 0; i < _generatedPlatforms.Count; i++)
        {
            tempPlatformsPosIndexes.Add(i);
        }

        for (int i = 0; i < leftAmount; i++)
        {
            if (tempPlatformsPosIndexes.Count == 0)
                continue;

            int posIndex = Random.Range(0, tempPlatformsPosIndexes.Count);
            int randomIndex = tempPlatformsPosIndexes[posIndex];

            // The platform's slot entry is found through its MapObjectPosIndex. If a big sliding
            // trap is already there, the index stays in the list, so it can be drawn again and
            // each such draw uses up an attempt.
            if (_usedPlatformPositions[_generatedPlatforms[randomIndex].MapObjectPosIndex].Behaviour.BigSlidingTrapPlaced)
                continue;

            tempPlatformsPosIndexes.RemoveAt(posIndex);

            maxAmount--;

            // The small trap has weight 0.6 and the big trap 0.4.
            var rnd = new WeightedRandomization.WeightedRandomizer<float>();
            rnd.AddOrUpdateWeight(1, 0.6f);
            rnd.AddOrUpdateWeight(2, 0.4f);

            int slidingTrapType = (int)rnd.GetNext();

            if (slidingTrapType == 1)
            {
                _generatedPlatforms[randomIndex].SpawnSlidingTrap();
            }
            else
            {
                _generatedPlatforms[randomIndex].SpawnBigSlidingTrap();
            }

            if (maxAmount <= 0)
                break;
        }
    }

    public int GetIndex()
    {
        return _index;
    }

    private void HandleSpawnCoin(int index)
    {
        _usedGroundPositions[index] = true;

        ResourceManager.Instance.CoinPrefab.Spawn(GroundCoinsParent, _groundPositions[index].localPosition);
    }

    /// <summary>
    /// Boosters are parented to GroundCoinsParent, so ResetAll recycles them in its coins loop. The
    /// booster kind is drawn with weights from Config.
    /// </summary>
    private void HandleSpawnBooster(int index)
    {
        _usedGroundPositions[index] = true;

        GameObject prefab = null;

        var rnd = new WeightedRandomization.WeightedRandomizer<float>();
        rnd.AddOrUpdateWeight(1, Config.MagnetBooster3Weight);
        rnd.AddOrUpdateWeight(2, Config.DoubleBooster3Weight);
        rnd.AddOrUpdateWeight(3, Config.GodModeBooster3Weight);

        int boosterType = (int)rnd.GetNext();

        if (boosterType == 1)
        {
            prefab = ResourceManager.Instance.MagnetBoosterPrefab;
        }
        else
        if (boosterType == 2)
        {
            prefab = ResourceManager.Instance.DoubleBoosterPrefab;
        }
        else
        if (boosterType == 3)
        {
            prefab = ResourceManager.Instance.GodModeBoosterPrefab;
        }

        prefab.Spawn(GroundCoinsParent, _groundPositions[index].localPosition);
    }

    private void HandleSpawnMangaItem(int index)
    {
        _usedGroundPositions[index] = true;

        ResourceManager.Instance.MangaItemPrefab.Spawn(GroundMangasParent, _groundPositions[index].localPosition);
    }

    /// <summary>
    /// With the default enemyIndex of -1, a random obstacle prefab is chosen. A prefab carrying
    /// EnemyFireBehaviour is not placed on ground slots 0 to 3. Instead, another prefab index,
    /// excluding the current one, is picked and the method calls itself with it, which repeats the
    /// check if that prefab also carries the component.
    /// </summary>
    private void HandleSpawnEnemy(int randomIndex, int enemyIndex = -1)
    {
        _usedGroundPositions[randomIndex] = true;

        if (enemyIndex == -1)
            enemyIndex = Random.Range(0, MapBehaviour.ObstaclePrefabs.Length);

        if (MapBehaviour.ObstaclePrefabs[enemyIndex].GetComponent<EnemyFireBehaviour>() != null && randomIndex < 4)
        {
            List<int> oldEnemyIndexes = new List<int>();

            for (int i = 0; i < MapBehaviour.ObstaclePrefabs.Length; i++)
            {
                oldEnemyIndexes.Add(i);
            }

            oldEnemyIndexes.Remove(enemyIndex);
            oldEnemyIndexes.Shuffle();

            int randomEnemyIndex = oldEnemyIndexes.RandomItem();

            HandleSpawnEnemy(randomIndex, randomEnemyIndex);
        }
        else
        {
            GameObject obstacle = MapBehaviour.ObstaclePrefabs[enemyIndex].Spawn(GroundObstaclesParent);
            // Unlike the other ground items, an enemy is placed at the marker's world position
            // after spawning.
            obstacle.transform.position = _groundPositions[randomIndex].position;

            // SetUp receives this map object whether the ObstacleFightBehaviour sits on the root
            // or on a child.
            if (obstacle.GetComponent<ObstacleFightBehaviour>() != null)
            {
                obstacle.GetComponent<ObstacleFightBehaviour>().SetUp(this);
            }
            else if (obstacle.GetComponentInChildren<ObstacleFightBehaviour>() != null)
            {
                obstacle.GetComponentInChildren<ObstacleFightBehaviour>().SetUp(this);
            }
        }
    }

    private bool CanPlacePlatform(int index, SpawnedPlatformPosition[] usedPositions)
    {
        if (usedPositions[index].Spawned)
            return false;

        return true;
    }

    private void ClearUsedPositions()
    {
        for (int i = 0; i < _usedPlatformPositions.Length; i++)
        {
            _usedPlatformPositions[i].Reset();
        }
    }

    private void ClearUsedGroundPositions()
    {
        for (int i = 0; i < _usedGroundPositions.Length; i++)
        {
            _usedGroundPositions[i] = false;
        }
    }

    /// <summary>
    /// Passes this object to MapBehaviour through the handler matching the trigger's side.
    /// </summary>
    private void OnTriggerEntered(MapSpawnerTrigger.PosType posType)
    {
        switch (posType)
        {
            case MapSpawnerTrigger.PosType.Left:
                MapBehaviour.OnMapLeftTriggerEntered(this);
                break;
            case MapSpawnerTrigger.PosType.Right:
                MapBehaviour.OnMapRightTriggerEntered(this);
                break;
        }
    }

    /// <summary>
    /// Clearing _generatedPlatforms keeps the next fill from appending to old entries. Child counts
    /// are read first, and each loop runs from the last child down, so indices still to visit stay
    /// valid even if recycling detaches a child.
    /// </summary>
    private void ResetAll()
    {
        if (IsMiniMap)
            return;

        _generatedPlatforms.Clear();

        int platformsCount = PlatformsParent.childCount;
        int coinsCount = GroundCoinsParent.childCount;
        int mangasCount = GroundMangasParent.childCount;
        int obstaclesCount = GroundObstaclesParent.childCount;

        for (int i = platformsCount - 1; i >= 0; i--)
        {
            PlatformsParent.GetChild(i).gameObject.Recycle();
        }

        for (int i = coinsCount - 1; i >= 0; i--)
        {
            GroundCoinsParent.GetChild(i).gameObject.Recycle();
        }

        for (int i = mangasCount - 1; i >= 0; i--)
        {
            GroundMangasParent.GetChild(i).gameObject.Recycle();
        }

        for (int i = obstaclesCount - 1; i >= 0; i--)
        {
            GroundObstaclesParent.GetChild(i).gameObject.Recycle();
        }
    }
}
