/// <summary>
/// Holds static placement rules for one segment's ground slots and platform positions. Entries 0
/// and 1 of the platform array are read directly, so it needs at least two. Ground slots 1 to 3 are
/// blocked when platform 0 carries a big sliding trap, and slots 5 to 7 when platform 1 does.
/// Enemies are also kept off slot 8, and off slots 4 and 5 whenever platform 0 was spawned. Enemy
/// use of platform positions depends on the style pack: the first pack allows index 2, the second
/// allows 1 and 2, and any other pack allows none.
/// </summary>
public class MapGeneratorHelper
{
    public static bool CanSpawnOnGround(int groundPosIndex, SpawnedPlatformPosition[] _usedPlatformsPos)
    {
        if (groundPosIndex >= 1 &&
            groundPosIndex <= 3
            && CheckPlatform(0, _usedPlatformsPos))
            return false;
        else if (groundPosIndex >= 5 &&
                 groundPosIndex <= 7
                 && CheckPlatform(1, _usedPlatformsPos))
            return false;

        return true;
    }


    /// <summary>
    /// Both the general ground rule and the enemy-specific rule must allow the slot.
    /// </summary>
    public static bool CanSpawnEnemyOnGround(int groundPosIndex, SpawnedPlatformPosition[] _usedPlatformsPos)
    {
        if (MapGeneratorHelper.CanSpawnOnGround(groundPosIndex, _usedPlatformsPos) &&
            CanPlaceEnemyOnGroundAfterPlatform(groundPosIndex, _usedPlatformsPos))
        {
            return true;
        }

        return false;
    }


    public static bool CanPlaceEnemy(GameStylesPack.GameStylePack pack, int index)
    {
        bool canPlaceEnemy = false;
        switch (pack)
        {
            case GameStylesPack.GameStylePack.GameStylesPack1:
                // Pack 1 permits platform index 2 and above, matching the indexes returned by
                // GetEnemyPlatformPosIndexes for that pack.
                if (index >= 2) 
                    canPlaceEnemy = true;

                break;
            case GameStylesPack.GameStylePack.GameStylesPack2:
                if (index >= 1) 
                    canPlaceEnemy = true;

                break;
            default:
                canPlaceEnemy = false;
                break;
        }

        return canPlaceEnemy;
    }


    public static int[] GetEnemyPlatformPosIndexes(GameStylesPack.GameStylePack pack)
    {
        int[] indexes;

        switch (pack)
        {
            case GameStylesPack.GameStylePack.GameStylesPack1:
                indexes = new[] {2};
                break;
            case GameStylesPack.GameStylePack.GameStylesPack2:
                indexes = new[] {1, 2};
                break;
            default:
                // An empty array gives callers nothing to loop over for other packs.
                indexes = new int[0];
                break;
        }

        return indexes;
    }


    private static bool CanPlaceEnemyOnGroundAfterPlatform(int groundPosIndex,
        SpawnedPlatformPosition[] _usedPlatformsPos)
    {
        if (_usedPlatformsPos[0].Spawned)
        {
            if (groundPosIndex == 4 || groundPosIndex == 5)
                return false;
        }

        if (groundPosIndex == 8)
            return false;

        return true;
    }


    private static bool CheckPlatform(int index, SpawnedPlatformPosition[] _usedPlatformsPos)
    {
        // A platform blocks the ground below it only when it was spawned and carries a big sliding
        // trap.
        return _usedPlatformsPos[index].Spawned && _usedPlatformsPos[index].Behaviour.BigSlidingTrapPlaced;
    }
}
