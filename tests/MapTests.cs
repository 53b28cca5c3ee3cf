/*
 * Tests the map generator at three levels. The first is the MapGeneratorHelper rules that decide
 * which ground slots and platform places may hold objects or enemies. The second is the spawn
 * budgets and spacing rules of a single section and platform. The third is the chain of sections
 * that follows the player during a run. The helper tests call the rules on hand-made slot arrays;
 * the rest start a real run, spawn sections far ahead through NewSection, and read back what
 * landed under each parent.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Pack = GameStylesPack.GameStylePack;

public class MapTests : GameTest
{
    /// <summary>The two platform slots of a section: null is empty, true holds a big sliding trap.</summary>
    private static SpawnedPlatformPosition[] Used(bool? first, bool? second)
    {
        // For each slot, null leaves it empty; otherwise a platform carrying the big-trap flag is
        // built and set into the slot.
        return new[] { first, second }.Select(bigTrap =>
        {
            var slot = new SpawnedPlatformPosition();
            if (bigTrap != null)
            {
                var go = new GameObject("Platform");
                // The component is added while the object is inactive, so Unity does not run the
                // platform's Awake.
                go.SetActive(false);
                var platform = go.AddComponent<PlatformBehaviour>();
                platform.BigSlidingTrapPlaced = bigTrap.Value;
                slot.SetSpawned(platform);
            }
            return slot;
        }).ToArray();
    }

    /// <summary>
    /// Returns which of the nine ground slots, 0 to 8, the rule opens for these platforms.
    /// </summary>
    private static int[] Open(Func<int, SpawnedPlatformPosition[], bool> rule, SpawnedPlatformPosition[] used) =>
        Enumerable.Range(0, 9).Where(i => rule(i, used)).ToArray();

    /// <summary>A long section of the current map, laid out far ahead of the player.</summary>
    private static MapObjectBehaviour NewSection(int index)
    {
        var map = RunTests.Map;
        // Sections sit 40 apart starting at x 500, away from the player: index 1 is at 540.
        var section = map.MapObjPrefab.Spawn(map.MapObjectsParent, new Vector3(500 + 40 * index, 0, 0)).GetComponent<MapObjectBehaviour>();
        section.SetInfo(map, 50 + index);
        return section;
    }

    /// <summary>
    /// Counts children named as copies of the given prefab, using the "(Clone)" suffix that Unity
    /// gives instantiated objects.
    /// </summary>
    private static int Count(Component root, string name) =>
        root.GetComponentsInChildren<Transform>().Count(t => t.name == name + "(Clone)");

    /// <summary>
    /// Only the active direct children of each parent are read.
    /// </summary>
    private static float[] LocalX(params Transform[] parents) =>
        parents.SelectMany(p => p.Cast<Transform>()).Where(t => t.gameObject.activeSelf).Select(t => t.localPosition.x).ToArray();

    [Fact]
    public void Helper_GroundSlotsCloseUnderBigTrapsAndForEnemiesNearPlatformZeroAndAtTheEnd()
    {
        Assert.Equal(Enumerable.Range(0, 9), Open(MapGeneratorHelper.CanSpawnOnGround, Used(null, null)));
        Assert.Equal(Enumerable.Range(0, 9), Open(MapGeneratorHelper.CanSpawnOnGround, Used(false, false)));
        // A big trap on platform 0 closes slots 1 to 3; on platform 1 it closes slots 5 to 7.
        Assert.Equal(new[] { 0, 4, 5, 6, 7, 8 }, Open(MapGeneratorHelper.CanSpawnOnGround, Used(true, null)));
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 8 }, Open(MapGeneratorHelper.CanSpawnOnGround, Used(null, true)));

        // Slot 8 is never open to ground enemies; any platform 0 also closes slots 4 and 5, and a
        // big trap on it closes 1 to 5.
        Assert.Equal(Enumerable.Range(0, 8), Open(MapGeneratorHelper.CanSpawnEnemyOnGround, Used(null, null)));
        Assert.Equal(new[] { 0, 1, 2, 3, 6, 7 }, Open(MapGeneratorHelper.CanSpawnEnemyOnGround, Used(false, null)));
        Assert.Equal(new[] { 0, 6, 7 }, Open(MapGeneratorHelper.CanSpawnEnemyOnGround, Used(true, null)));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Open(MapGeneratorHelper.CanSpawnEnemyOnGround, Used(null, true)));
    }

    [Fact]
    public void Helper_PlatformEnemyPlacesDependOnThePack()
    {
        Assert.Equal(new[] { 2 }, MapGeneratorHelper.GetEnemyPlatformPosIndexes(Pack.GameStylesPack1));
        Assert.Equal(new[] { 1, 2 }, MapGeneratorHelper.GetEnemyPlatformPosIndexes(Pack.GameStylesPack2));
        // The pack value 2 has no enemy places, and CanPlaceEnemy refuses it as well.
        Assert.Empty(MapGeneratorHelper.GetEnemyPlatformPosIndexes((Pack)2));

        Assert.False(MapGeneratorHelper.CanPlaceEnemy(Pack.GameStylesPack1, 1));
        Assert.True(MapGeneratorHelper.CanPlaceEnemy(Pack.GameStylesPack1, 2));
        Assert.False(MapGeneratorHelper.CanPlaceEnemy(Pack.GameStylesPack2, 0));
        Assert.True(MapGeneratorHelper.CanPlaceEnemy(Pack.GameStylesPack2, 1));
        Assert.False(MapGeneratorHelper.CanPlaceEnemy((Pack)2, 2));
    }

    [Fact]
    public void Section_PlacesObjectsWithinTheBudgetsOfItsPercents()
    {
        StartRun();
        var section = NewSection(0);

        // Each percent scales a budget: half gives one platform and the full amount gives two;
        // hang obstacles give one at 0.1 and three at 1.
        section.SpawnPlatforms(0.5f);
        Assert.Single(section.GetComponentsInChildren<PlatformBehaviour>());
        section.SpawnPlatforms(1);
        Assert.Equal(2, section.GetComponentsInChildren<PlatformBehaviour>().Length);

        section.SpawnHangObjects(0.1f);
        Assert.Equal(1, Count(section, "HangObstacle"));
        section.SpawnHangObjects(1);
        Assert.Equal(3, Count(section, "HangObstacle"));

        section.SpawnSlidingTraps(0.5f);
        // Either trap kind counts toward the single trap that half the budget allows.
        Assert.Equal(1, Count(section, "SlidingTrap") + Count(section, "BigSlidingTrap"));

        section.SpawnBosters(0);
        section.SpawnManga(0);
        // A zero percent spawns no collectable at all.
        Assert.Empty(section.GetComponentsInChildren<CollectableBehaviour>());
        section.SpawnBosters(1);
        section.SpawnManga(2);
        var items = section.GetComponentsInChildren<CollectableBehaviour>();
        Assert.Single(items, i => i.Type == CollectableBehaviour.ItemType.Booster);
        Assert.Equal(2, items.Count(i => i.Type == CollectableBehaviour.ItemType.Manga));

        section.SpawnCoins(0.2f);
        Assert.InRange(section.GetComponentsInChildren<CollectableBehaviour>().Count(i => i.Type == CollectableBehaviour.ItemType.Coin), 1, 3);
    }

    [Fact]
    public void Section_KeepsOneThingPerSpotAndEnemiesWhereTheRulesAllow()
    {
        StartRun();
        // Six sections cover several random layouts, and the seed set in GameTest makes them the
        // same on every run.
        for (int n = 0; n < 6; n++)
        {
            var section = NewSection(n);
            section.SpawnPlatforms(1);
            section.SpawnSlidingTraps(1);
            section.SpawnBosters(1);
            section.SpawnManga(3);
            section.SpawnEnemies(1);
            section.SpawnCoins(1);

            var ground = LocalX(section.GroundCoinsParent, section.GroundMangasParent, section.GroundObstaclesParent);
            // Coins, manga and obstacles on the ground never share a local x.
            Assert.Equal(ground.Length, ground.Distinct().Count());
            var enemies = section.GroundObstaclesParent.GetComponentsInChildren<ObstacleFightBehaviour>();
            Assert.DoesNotContain(enemies, e => e.transform.localPosition.x == 27);
            Assert.DoesNotContain(enemies, e => e.GetComponent<EnemyFireBehaviour>() != null && e.transform.localPosition.x < 13);
            // Both platforms stand, so slots 4 and 5 after platform 0 stay free of enemies.
            Assert.DoesNotContain(enemies, e => e.transform.localPosition.x == 15 || e.transform.localPosition.x == 18);

            foreach (var platform in section.GetComponentsInChildren<PlatformBehaviour>())
            {
                var places = LocalX(platform.CoinsParent, platform.MangasParent)
                    .Concat(platform.ObstaclesParent.GetComponentsInChildren<ObstacleFightBehaviour>().Select(e => e.transform.localPosition.x)).ToArray();
                // The same one-per-place rule holds for coins, manga and enemies on each platform.
                Assert.Equal(places.Length, places.Distinct().Count());
                // Platforms take no fire enemies, and a platform enemy stands 3 units to the right
                // of its platform.
                Assert.All(platform.ObstaclesParent.GetComponentsInChildren<ObstacleFightBehaviour>(), e =>
                {
                    Assert.Null(e.GetComponent<EnemyFireBehaviour>());
                    Assert.Equal(platform.transform.position.x + 3, e.transform.position.x);
                });
            }
        }
    }

    [Fact]
    public void Platform_TakesOneThingPerPlaceAndPackOneEnemiesOnlyAtItsLastPlace()
    {
        StartRun();
        var section = NewSection(0);
        section.SpawnPlatforms(0.5f);
        var platform = section.GetComponentInChildren<PlatformBehaviour>();

        platform.SpawnEnemy();
        // Two calls still give only one enemy, at local x 3.
        platform.SpawnEnemy();
        for (int i = 0; i < 5; i++)
            platform.SpawnCoin();

        var enemy = Assert.Single(platform.ObstaclesParent.GetComponentsInChildren<ObstacleFightBehaviour>());
        Assert.Equal(3, enemy.transform.localPosition.x);
        var coins = LocalX(platform.CoinsParent);
        Assert.InRange(coins.Length, 1, 2);
        // The enemy has taken place 3, so five coin calls fit only one or two coins elsewhere.
        Assert.DoesNotContain(3, coins);

        // With only fire enemies left among the prefabs, the platform spawns no enemy.
        RunTests.Map.ObstaclePrefabs = RunTests.Map.ObstaclePrefabs.Where(p => p.GetComponent<EnemyFireBehaviour>() != null).ToArray();
        var other = NewSection(1);
        other.SpawnPlatforms(0.5f);
        platform = other.GetComponentInChildren<PlatformBehaviour>();
        platform.SpawnEnemy();
        Assert.Empty(platform.ObstaclesParent.GetComponentsInChildren<ObstacleFightBehaviour>());
    }

    [Fact]
    public void Chain_GrowsOncePerSectionRecyclesThreeBehindAndEndsWithTheClosingSection()
    {
        StartRun();
        var map = RunTests.Map;
        var first = map.MapObjects[0];
        var platforms = map.MapObjects[1].GetComponentsInChildren<PlatformBehaviour>();
        // Held lists the active objects under one parent of every platform in the second section,
        // captured now before that section is recycled.
        GameObject[] Held(Func<PlatformBehaviour, Transform> parent) => platforms.SelectMany(p => parent(p).Cast<Transform>())
            .Where(t => t.gameObject.activeSelf).Select(t => t.gameObject).ToArray();
        var obstacles = Held(p => p.ObstaclesParent);
        var coins = Held(p => p.CoinsParent);
        Assert.NotEmpty(obstacles);
        Assert.NotEmpty(coins);
        // God mode keeps the player alive while being moved around the map.
        RunTests.Boosters.ActivateBooster(BoosterType.GodMode);
        RunTests.Place(4);
        GameHost.Wait(0.1f);
        // After reaching x 4 three sections are listed, and going back and past that point again
        // adds none.
        Assert.Equal(3, map.MapObjects.Count);
        RunTests.Place(0);
        GameHost.Wait(0.1f);
        RunTests.Place(4);
        GameHost.Wait(0.1f);
        Assert.Equal(3, map.MapObjects.Count);

        RunTests.FinishMap(4);
        var frame = SingletonNotPersistent<FramesManager>.Instance.Frame;
        // The frame's right edge is set 3 short of the new last section's right corner.
        Assert.Equal(map.MapObjects[4].Corners[1].position.x - 3, frame.RightCorner.transform.position.x);
        // The first section's slot is emptied and its object switched off.
        Assert.Null(map.MapObjects[0]);
        Assert.False(first.gameObject.activeSelf);
        Assert.NotNull(map.MapObjects[1]);
        RunTests.Place(map.MapObjects[4].RightMapSpawnerTrigger.transform.position.x);
        GameHost.Wait(0.1f);
        // Passing that section's right trigger recycles the second section: its platforms and
        // everything they held are switched off.
        Assert.All(platforms, p => Assert.False(p.gameObject.activeSelf));
        Assert.All(obstacles.Concat(coins), h => Assert.False(h.activeSelf));
        RunTests.FinishMap();

        // Finishing the map moves on to the Naruto style, and only slots 2 to 4 of the old list
        // still hold sections.
        Assert.Equal(MapStyle.Naruto, RunTests.Style);
        Assert.Equal(new[] { false, false, true, true, true }, map.MapObjects.Select(o => o != null));
        var closing = map.MapObjects[4];
        Assert.True(closing.IsMiniMap);
        // The closing mini map starts 2 past the right corner of the section before it, and the
        // end trigger sits on its right corner.
        Assert.Equal(map.MapObjects[3].Corners[1].position.x + 2, closing.Corners[0].position.x);
        Assert.Equal(closing.Corners[1].position.x, map.TriggerEndMapBehaviour.transform.position.x);
        // RunTests.Map now gives the next map, whose first section starts where the closing one
        // ends.
        Assert.Equal(closing.Corners[1].position.x, RunTests.Map.MapObjects[0].Corners[0].position.x);
    }
}
