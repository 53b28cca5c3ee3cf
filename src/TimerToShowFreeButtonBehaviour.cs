using UnityEngine;

/// <summary>
/// Uses left of the free-manga ad; once one is used, all come back after
/// Config.TimeToRestoreFreeMangaAds seconds of real time.
/// </summary>
public class TimerToShowFreeButtonBehaviour : Singleton<TimerToShowFreeButtonBehaviour>
{
    public int Amount = Config.FreeMangaAdsAmount;

    private float _timePassed;

    public void Use()
    {
        Amount--;
    }

    private void Update()
    {
        if (Amount >= Config.FreeMangaAdsAmount)
        {
            return;
        }

        _timePassed += Time.unscaledDeltaTime;
        if (_timePassed >= Config.TimeToRestoreFreeMangaAds)
        {
            _timePassed = 0f;
            Amount = Config.FreeMangaAdsAmount;
        }
    }
}
