using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// A level scene ("Volume1", "Volume2"): the run's managers, the player, the camera, the frame and
/// backgrounds, and the map prefabs of the pack with their sections.
/// </summary>
public static class LevelScene
{
    public const float MiniLength = 15f;
    public const float LongLength = 30f;
    public const float TutorialLength = 60f;

    private class Sections
    {
        public GameObject Mini;
        public GameObject Long;
        public GameObject Separator;
        public GameObject Platform;
        public GameObject[] Enemies;
        public GameObject Hang;
    }

    public static void Create(GameStylesPack.GameStylePack pack)
    {
        Node("GameManager").Add<GameManager>();
        var mapsGo = Node("Maps");
        var mapManager = mapsGo.Add<MapManager>();
        mapsGo.Add<MapsGeneratorManager>();
        mapsGo.Add<MapPercentManager>();
        Node("Input").Add<InputController>();

        var tutorial = Node("Tutorial").Add<UITutorialBehaviour>();
        tutorial.HintDistance = 20f;
        tutorial.Hints = new[]
        {
            Text("JumpHint", tutorial.transform, "Swipe up on the left to jump", false).gameObject,
            Text("SlideHint", tutorial.transform, "Swipe down on the left to slide", false).gameObject,
            Text("AttackHint", tutorial.transform, "Swipe over an enemy on the right to attack", false).gameObject
        };

        var player = Player();
        MainCamera(player);

        var frames = Node("Frames").Add<FramesManager>();
        frames.FrameWidthScale = 0.4f;
        frames.BorderWidthScale = 0.1f;
        frames.Frame = Node("Frame", frames.transform).Add<FrameBehaviour>();
        foreach (var part in new[] { "TopCorner", "BottomCorner", "LeftCorner", "RightCorner", "TopBorder", "BottomBorder", "LeftBorder", "RightBorder" })
            Field(frames.Frame, part, SpriteObject(part, frames.Frame.transform, 1, 1).gameObject);

        var backgrounds = Node("Backgrounds").Add<BackgroundMapChangeManager>();
        backgrounds.BackgroundBottomGo = SpriteObject("BackgroundBottom", backgrounds.transform, 20, 10).gameObject;
        backgrounds.BackgroundTopGo = SpriteObject("BackgroundTop", backgrounds.transform, 20, 10).gameObject;

        Node("GodModeLine").Add<MapObjectHandleBooster>().GodModeLineSr = SpriteObject("Line", null, 5, 0.3f);

        var prefabs = Node("Prefabs").transform;
        var sections = new Sections
        {
            Mini = Section("MiniSection", prefabs, MiniLength, true),
            Long = Section("Section", prefabs, LongLength, false),
            Separator = Separator(prefabs),
            Platform = Platform(prefabs),
            Enemies = new[] { Enemy("Enemy", prefabs, false), Enemy("FireEnemy", prefabs, true) },
            Hang = Obstacle("HangObstacle", prefabs, 2f, 1f, 0, 0)
        };
        mapManager.MapPrefabs = new List<MapBehaviour>();
        foreach (var style in Config.PackStyles[pack])
            mapManager.MapPrefabs.Add(Map(style.Style, prefabs, sections));
        mapManager.MapPrefabs.Add(Map(MapStyle.Grass, prefabs, sections));
        mapManager.MapPrefabs.Add(Map(MapStyle.Win, prefabs, sections));
    }

    /// <summary>The animations the game plays, with their events.</summary>
    public static SkeletonData PlayerSkeleton()
    {
        return new SkeletonData()
            .AddAnimation("run", 0.6f, (0.15f, "Step1"), (0.45f, "Step2"))
            .AddAnimation("attack", 0.5f, (0.2f, "Attack"))
            .AddAnimation("jump_up", 0.4f)
            .AddAnimation("jump_down", 0.4f)
            .AddAnimation("slide", 0.6f, (0.1f, "Slide"));
    }

    private static GameObject Player()
    {
        var go = Node("Player", null, -12f, 0);
        go.tag = "Player";
        go.Add<Rigidbody2D>();
        Box(go, 1, 2, 0, 1);

        var styles = Node("Styles", go.transform);
        var skeleton = PlayerSkeleton();
        foreach (CharStyle style in Enum.GetValues(typeof(CharStyle)))
        {
            var child = Node(style.ToString(), styles.transform, 0, 0, style == CharStyle.Chibi);
            child.Add<PlayerStyleType>().CurrentMapStyle = style;
            child.Add<MeshRenderer>();
            child.Add<SkeletonAnimation>().SkeletonData = skeleton;
        }

        go.Add<PlayerAnimatorController>().StylesContainerTr = styles.transform;
        go.Add<PlayerMovement>();
        go.Add<PlayerCollisionManager>();
        go.Add<PlayerStatusBehaviour>();
        go.Add<PlayerAttackBehaviour>().AttackTouchTrail = Node("AttackTrail", go.transform);
        go.Add<PlayerSwitchStyle>();

        var shield = go.Add<PlayerShieldBehaviour>();
        shield.ShieldSr = SpriteObject("Shield", go.transform, 2, 2.5f, 0, 1);
        shield.FadeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.1f, 1), new Keyframe(0.9f, 1), new Keyframe(1, 0));

        var god = go.Add<PlayerGodModeBoosterHandler>();
        god.StarsPs = Node("Stars", go.transform).Add<ParticleSystem>();
        god.Stars1Ps = Node("Stars1", go.transform).Add<ParticleSystem>();

        var magnet = Node("Magnet", go.transform, 0, 1, false);
        magnet.tag = "Magnet";
        Box(magnet, 8, 8, 0, 0, true);
        go.Add<PlayerMagnetBoosterBehaviour>().MagnetBoosterCollider = magnet;

        var transformation = Node("Transformation", go.transform).Add<TransformationAnimationBehaviour>();
        var animationGo = Node("TransformationAnimation", transformation.transform, 0, 1, false);
        var animation = animationGo.Add<SkeletonAnimation>();
        animation.SkeletonData = new SkeletonData().AddAnimation(TransformationAnimationBehaviour.AnimationName, 0.8f,
            (0.4f, TransformationAnimationBehaviour.EventName));
        Field(transformation, "_skeletonAnimation", animation);
        Field(transformation, "_animationGo", animationGo);
        return go;
    }

    private static void MainCamera(GameObject player)
    {
        var go = Node("Main Camera", null, -8f, 2f);
        go.tag = "MainCamera";
        go.transform.position = new Vector3(-8f, 2f, -10f);
        go.Add<Camera>().orthographicSize = 5f;
        var follow = go.Add<CameraFollowPlayer>();
        follow.PlayerGo = player;
        follow.OffsetX = 4f;
        follow.OffsetY = 2f;
        go.Add<CameraLimitMovements>();
        go.Add<ScreenParams>();
        go.Add<CameraInitToCanvas>();

        var effects = go.Add<UICameraBoosterEffectsManager>();
        foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
        {
            var effect = Node(type + "Effect", go.transform, 0, 0, false);
            effect.Add<UnityEngine.Animation>().clip = new AnimationClip { name = "boosteranim", length = 1f };
            effect.Add<UIBoosterEffectBehaviour>();
            Field(effects, "_" + char.ToLower(type.ToString()[0]) + type.ToString().Substring(1) + "Go", effect);
        }
    }

    private static MapSpawnerTrigger SpawnerTrigger(string name, Transform parent, float x, MapSpawnerTrigger.PosType type)
    {
        var go = Node(name, parent, x, 0);
        Box(go, 1, 10, 0, 5, true);
        var trigger = go.Add<MapSpawnerTrigger>();
        trigger.CurrentPosType = type;
        return trigger;
    }

    /// <summary>
    /// A map section: ground along its length, the spawner triggers near both ends, a respawn point
    /// and, for a long section, two platform spots and nine ground spots.
    /// </summary>
    private static MapObjectBehaviour SectionObject(string name, Transform parent, float length, bool mini)
    {
        var go = Node(name, parent);
        go.tag = "Ground";
        go.Add<EdgeCollider2D>().points = new[] { new Vector2(0, 0), new Vector2(length, 0) };
        var section = go.Add<MapObjectBehaviour>();
        var t = go.transform;
        section.IsMiniMap = mini;
        section.Corners = new[] { Node("LeftCorner", t).transform, Node("RightCorner", t, length, 0).transform };
        section.LeftMapSpawnerTrigger = SpawnerTrigger("LeftTrigger", t, 2, MapSpawnerTrigger.PosType.Left);
        section.RightMapSpawnerTrigger = SpawnerTrigger("RightTrigger", t, length - 2, MapSpawnerTrigger.PosType.Right);
        section.RessurationPoint = Node("ResPoint", t, 2, 0.5f).transform;
        section.PlatformPositions = new Transform[0];
        if (!mini)
        {
            section.PlatformsParent = Node("Platforms", t).transform;
            section.GroundObstaclesParent = Node("Obstacles", t).transform;
            section.GroundCoinsParent = Node("Coins", t).transform;
            section.GroundMangasParent = Node("Mangas", t).transform;
            section.PlatformPositionsParent = Node("PlatformPositions", t).transform;
            section.PlatformPositions = new[]
            {
                Node("Platform0", section.PlatformPositionsParent, 9, 3).transform,
                Node("Platform1", section.PlatformPositionsParent, 21, 3).transform
            };
            section.GroundPositionsParent = Node("GroundPositions", t).transform;
            for (int i = 0; i < 9; i++)
                Node("Ground" + i, section.GroundPositionsParent, 3 + 3 * i, 0);
        }
        return section;
    }

    private static GameObject Section(string name, Transform parent, float length, bool mini)
    {
        return EngineHost.MakePrefab(SectionObject(name, parent, length, mini).gameObject);
    }

    /// <summary>The tutorial section: a block to jump over, then an enemy to attack.</summary>
    public static GameObject TutorialSection(Transform parent)
    {
        var section = SectionObject("TutorialSection", parent, TutorialLength, true);
        section.gameObject.Add<TutorialAdditionResPoint>().ResPoint = section.RessurationPoint;
        var block = Node("Block", section.transform, 15, 0);
        block.tag = "Obstacle";
        Box(block, 1, 1, 0, 0.5f);
        var enemy = Node("Enemy", section.transform, 50, 0);
        enemy.tag = "Obstacle";
        Box(enemy, 1, 1.5f, 0, 0.75f);
        enemy.Add<ObstacleFightBehaviour>();
        return EngineHost.MakePrefab(section.gameObject);
    }

    private static GameObject Separator(Transform parent)
    {
        var go = Node("Separator", parent);
        go.tag = "Ground";
        Box(go, 2, 1, 1, -0.5f);
        return EngineHost.MakePrefab(go);
    }

    private static GameObject Platform(Transform parent)
    {
        var go = Node("Platform", parent);
        go.tag = "Platform";
        Box(go, 8, 0.5f, 0, -0.25f, true);
        var platform = go.Add<PlatformBehaviour>();
        var t = go.transform;
        platform.ObstaclesParent = Node("Obstacles", t).transform;
        platform.CoinsParent = Node("Coins", t).transform;
        platform.MangasParent = Node("Mangas", t).transform;
        platform.PlacePositionsParent = Node("PlacePositions", t).transform;
        for (int i = 0; i < 3; i++)
            Node("Place" + i, platform.PlacePositionsParent, -3 + 3 * i, 0);
        platform.HangObstaclePos = Node("HangPosition", t, 0, 3.5f).transform;
        platform.SlidingTrapPos = Node("TrapPosition", t, 2, 0).transform;
        return EngineHost.MakePrefab(go);
    }

    private static GameObject Enemy(string name, Transform parent, bool fire)
    {
        var go = Obstacle(name, parent, 1f, 1.5f, 0, 0);
        go.Add<ObstacleFightBehaviour>();
        if (fire)
            go.Add<EnemyFireBehaviour>();
        return go;
    }

    private static GameObject Obstacle(string name, Transform parent, float width, float height, float x, float y)
    {
        var go = Node(name, parent, x, y);
        go.tag = "Obstacle";
        Box(go, width, height, 0, height / 2f);
        return EngineHost.MakePrefab(go);
    }

    /// <summary>
    /// A map prefab. Grass and Win maps are made of mini sections only; the Win map has coin spots.
    /// </summary>
    private static MapBehaviour Map(MapStyle style, Transform parent, Sections sections)
    {
        var go = Node(style + "Map", parent);
        var t = go.transform;
        var map = go.Add<MapBehaviour>();
        map.MapStyle = style;
        map.LeftWidthPointMap = Node("Left", t, MapBehaviour.MiniMapStartPosX, 0).transform;
        map.RightWidthPointMap = Node("Right", t, 200, 0).transform;
        map.BottomHeightPointMap = Node("Bottom", t, 0, -3).transform;
        map.TopHeightPointMap = Node("Top", t, 0, 9).transform;
        bool shortMap = style == MapStyle.Grass || style == MapStyle.Win;
        map.PlatformPrefab = sections.Platform;
        map.MiniMapObjPrefab = sections.Mini;
        map.MapObjPrefab = shortMap ? sections.Mini : sections.Long;
        map.SeparatorPrefab = sections.Separator;
        map.ObstaclePrefabs = sections.Enemies;
        map.TopHangObstaclePrefabs = sections.Hang;
        map.MapObjectsParent = Node("MapObjects", t).transform;
        map.SeparatorsParent = Node("Separators", t).transform;
        map.GroundPositionsParent = Node("WinCoins", t).transform;
        if (style == MapStyle.Win)
        {
            for (int i = 0; i < 10; i++)
                Node("Coin" + i, map.GroundPositionsParent, -10 + 3 * i, 0);
        }

        var end = Node("EndTrigger", t, 0, 0, false);
        Box(end, 1, 20, 0, 5, true);
        map.TriggerEndMapBehaviour = end.Add<TriggerEndMapBehaviour>();
        var godGround = Node("GodModeGround", t, 0, 0, false);
        godGround.tag = "Ground";
        map.GodModeBoxCollider2d = Box(godGround, 1, 1);
        return EngineHost.MakePrefab(go).GetComponent<MapBehaviour>();
    }
}
