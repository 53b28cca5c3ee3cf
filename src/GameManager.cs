using UnityEngine;

/// <summary>
/// Starts the run when the level scene starts and brings the player back after a death.
/// </summary>
public class GameManager : SingletonNotPersistent<GameManager>
{
    public ResourcesPerGame ResourcesPerGame = new ResourcesPerGame();

    /// <summary>
    /// The first map is Grass, with the tutorial, until the tutorial is completed; then the style
    /// the player selected. A new run also drops any pause or booster left from the previous one.
    /// </summary>
    private void Start()
    {
        ResourcesPerGame.Reset();
        Config.ContinuesGames = 0;

        Singleton<PauseGameManager>.Instance.TogglePause(false);
        Singleton<BoosterManager>.Instance.StopAllBoosters();
        Singleton<BoosterManager>.Instance.GetBooster(BoosterType.Life).ResetAmount();
        Singleton<LogTimingManager>.Instance.StartTimer();

        MapStyle firstStyle = MapStyle.Grass;
        if (Singleton<SaveManager>.Instance.LoadTutorialCompleted())
        {
            firstStyle = Singleton<SaveManager>.Instance.LoadSelectedMapStyle(Config.SelectedGameStylesPack.PackType);
        }

        SingletonNotPersistent<MapManager>.Instance.StartMap(firstStyle);
    }

    public void PlayerDead()
    {
        Singleton<SoundManagerController>.Instance.PlayFx(SoundManagerController.FxType.Death);
        Singleton<SoundManagerController>.Instance.StopBackgroundMusic();
    }

    /// <summary>
    /// Without arguments (a life was left) the player comes back without a life added; from Save Me
    /// the life is added, and a paid continue makes the next one cost more.
    /// </summary>
    public void ContinueGame(bool increaseNextRes = false, bool fromSaveMe = false)
    {
        if (increaseNextRes)
        {
            Config.ContinuesGames++;
        }

        SingletonNotPersistent<PlayerStatusBehaviour>.Instance.BackToLife(false, fromSaveMe);
    }
}
