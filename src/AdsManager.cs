/*
 * Wraps Unity Ads: it initializes the SDK, reports whether the rewarded placement is ready, and
 * shows interstitial or rewarded placements.
 */
using System;
using UnityEngine.Advertisements;

public class AdsManager : Singleton<AdsManager>
{
    private const string GameId = "1000000";
    private const string InterstitialPlacementId = "video";
    private const string RewardedPlacementId = "rewardedVideo";

    public bool IsReadyRewardedAd()
    {
        return Advertisement.IsReady(RewardedPlacementId);
    }

    public void LoadInterstitialAds()
    {
        // Initializes only once; later calls do nothing.
        if (!Advertisement.isInitialized)
            Advertisement.Initialize(GameId);
    }

    public void ShowInterstitialAds()
    {
        // An interstitial that is not ready is skipped without notice.
        if (Advertisement.IsReady(InterstitialPlacementId))
            Advertisement.Show(InterstitialPlacementId, new ShowOptions());
    }

    public void ShowRewardedAd(Action<ShowResult> onResult)
    {
        // No readiness check here; onResult gets the outcome through resultCallback.
        Advertisement.Show(RewardedPlacementId, new ShowOptions { resultCallback = onResult });
    }
}
