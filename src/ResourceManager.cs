using UnityEngine;

/// <summary>
/// The prefabs that the game spawns from everywhere.
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
    public GameObject CoinPrefab;
    public GameObject MangaItemPrefab;
    public GameObject MagnetBoosterPrefab;
    public GameObject DoubleBoosterPrefab;
    public GameObject GodModeBoosterPrefab;
    public GameObject LifeBoosterPrefab;
    public GameObject SlidingTrapPrefab;
    public GameObject SlidingTrapBWPrefab;
    public GameObject BigSlidingTrapPrefab;
    public GameObject BigSlidingTrapBWPrefab;
    public GameObject TutorialMapObjectPrefab;
    public GameObject DeadCloudPrefab;
    public GameObject DeadEffectPrefab;
    public GameObject JumpParticlesPrefab;
    public GameObject MusicPrefab;
    public GameObject SoundPrefab;
    public GameObject UIAchievement;

    /// <summary>
    /// Jump particles of each character style, in CharStyle order.
    /// </summary>
    public GameObject[] StyleJumpParticlesPrefabs;

    public GameObject GetJumpParticles(CharStyle style)
    {
        return StyleJumpParticlesPrefabs[(int)style];
    }
}
