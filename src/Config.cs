/*
 * Static constants and tables that the managers read directly, plus two fields they write.
 * GameStylesPack.Select sets SelectedGameStylesPack. GameManager resets ContinuesGames at the
 * start of a run, and ContinueGame raises it. BoosterManager and Booster take booster timing,
 * lives, prices and the level cap from here, and IAPStoreManager builds its product list and maps
 * purchases back to packs from the id tables. Being static, the fields keep their values across
 * scene loads.
 */
using System.Collections.Generic;

/// <summary>
/// Game tuning and tables, plus the run state that outlives a scene (the selected pack and the
/// continues used in the current run).
/// </summary>
public static class Config
{
    /// <summary>
    /// IAPStoreManager.BuyConsumable uses this to choose between the coin and manga product id
    /// tables.
    /// </summary>
    public enum CurrencyTypes
    {
        Coins,
        Manga
    }

    // Run state
    public static GameStylesPack SelectedGameStylesPack;
    /// <summary>
    /// Reset to 0 by GameManager.Start and raised by one for each ContinueGame call with
    /// increaseNextRes.
    /// </summary>
    public static int ContinuesGames;

    // Movement and camera
    public const float MinMoovingSpeed = 8f;
    public const float JumpForceX = 2f;
    public const float JumpForceY = 9f;
    public const float JumpForceOnPlatformX = 2f;
    public const float JumpForceOnPlatformY = 8f;
    public const float ForceToGroundToSlide = 15f;
    public const float CameraFollowSpeed = 5f;
    public const float ImmortalTimeAfterRes = 3f;

    // UI timing
    public const float AddTimeToOpenAfterSceneLoaded = 0.5f;
    public const float CoinFlySpeed = 5f;
    public const float ShowTextPopupTime = 1.5f;
    public const int TimeToChooseSaveMe = 10;
    public const float UIBlackImageAfterWinStyleTime = 1f;

    /// <summary>Games played after which the rate-us popup opens on the dead screen.</summary>
    public static readonly int[] ShowRateUsPopup = { 3, 10, 25 };
    public const int GamesToShowInterstitialAds = 3;
    public const int FreeMangaAdsAmount = 3;
    public const float TimeToRestoreFreeMangaAds = 600f;

    // Booster weights: "3" for ground spots (no life), "4" for platforms
    public const float MagnetBooster3Weight = 0.4f;
    /// <summary>
    /// The ground weights sum to 0.4 + 0.4 + 0.2 = 1, counting MagnetBooster3Weight above.
    /// </summary>
    public const float DoubleBooster3Weight = 0.4f;
    public const float GodModeBooster3Weight = 0.2f;
    /// <summary>
    /// The platform weights sum to 0.3 + 0.3 + 0.2 + 0.2 = 1; Life appears only in this set.
    /// </summary>
    public const float MagnetBooster4Weight = 0.3f;
    public const float DoubleBooster4Weight = 0.3f;
    public const float GodModeBooster4Weight = 0.2f;
    public const float LifeBooster4Weight = 0.2f;

    // Booster upgrades (levels 0 to 4)
    public const int MaxBoosterLevel = 4;
    /// <summary>Coins to go from level i to level i + 1.</summary>
    public static readonly int[] BoosterUpgradePrices = { 200, 500, 1000, 2000 };
    /// <summary>
    /// With the prices above, going from level 0 to 4 costs 200 + 500 + 1000 + 2000 = 3700 coins.
    /// GetTime adds these two: 8 + level × 2 seconds, so 8 at level 0 and 16 at level 4.
    /// </summary>
    public const float BoosterBaseSeconds = 8f;
    public const float BoosterSecondsPerLevel = 2f;
    /// <summary>
    /// Booster.ResetAmount gives Level × this + 1 lives, e.g. 5 at level 4;
    /// BoosterManager.GetUpgradeLifeAmount reports it as the gain per upgrade.
    /// </summary>
    public const int LivesPerLifeLevel = 1;

    // Styles
    public const int CostToOpenStyle = 10;

    /// <summary>
    /// Returns the fixed CostToOpenStyle, 10, whatever the style.
    /// </summary>
    public static int GetCostToOpenStyle()
    {
        return CostToOpenStyle;
    }

    /// <summary>
    /// Manga to open each pack: pack 1 costs 0 and pack 2 costs 30. Each PackStyles entry below is
    /// built in GameStyle's parameter order: style, length and manga, then the platform, hang,
    /// sliding-trap, booster, enemy and coin shares. AttackOnTitans, for example, is 3 long with 1
    /// manga and a 0.4 platform share.
    /// </summary>
    public static readonly Dictionary<GameStylesPack.GameStylePack, int> PackMangaAmountToOpen =
        new Dictionary<GameStylesPack.GameStylePack, int>
        {
            { GameStylesPack.GameStylePack.GameStylesPack1, 0 },
            { GameStylesPack.GameStylePack.GameStylesPack2, 30 }
        };

    /// <summary>The styles of each pack in play order, with their length, manga and object shares.</summary>
    public static readonly Dictionary<GameStylesPack.GameStylePack, GameStyle[]> PackStyles =
        new Dictionary<GameStylesPack.GameStylePack, GameStyle[]>
        {
            {
                GameStylesPack.GameStylePack.GameStylesPack1, new[]
                {
                    new GameStyle(MapStyle.AttackOnTitans, 3, 1, 0.4f, 0.1f, 0.1f, 0.3f, 0.05f, 0.4f),
                    new GameStyle(MapStyle.Naruto, 3, 1, 0.4f, 0.1f, 0.1f, 0.3f, 0.05f, 0.4f),
                    new GameStyle(MapStyle.Pokemon, 3, 1, 0.5f, 0.1f, 0.1f, 0.3f, 0.1f, 0.4f),
                    new GameStyle(MapStyle.VampireKnight, 4, 1, 0.5f, 0.1f, 0.1f, 0.3f, 0.1f, 0.4f),
                    new GameStyle(MapStyle.FairyTail, 4, 2, 0.5f, 0.2f, 0.1f, 0.3f, 0.1f, 0.4f),
                    new GameStyle(MapStyle.OnePunchMan, 4, 2, 0.5f, 0.2f, 0.2f, 0.3f, 0.1f, 0.4f),
                    new GameStyle(MapStyle.Dragonball, 5, 2, 0.6f, 0.2f, 0.2f, 0.3f, 0.15f, 0.4f),
                    new GameStyle(MapStyle.TokyoGhoul, 5, 2, 0.6f, 0.2f, 0.2f, 0.3f, 0.15f, 0.4f),
                    new GameStyle(MapStyle.OnePiece, 5, 3, 0.6f, 0.2f, 0.2f, 0.3f, 0.15f, 0.4f),
                    new GameStyle(MapStyle.FullMetal, 6, 3, 0.6f, 0.3f, 0.2f, 0.3f, 0.2f, 0.4f)
                }
            },
            {
                GameStylesPack.GameStylePack.GameStylesPack2, new[]
                {
                    new GameStyle(MapStyle.Bleach, 4, 2, 0.5f, 0.2f, 0.1f, 0.3f, 0.1f, 0.4f),
                    new GameStyle(MapStyle.SamuraiChamploo, 4, 2, 0.5f, 0.2f, 0.2f, 0.3f, 0.1f, 0.4f),
                    new GameStyle(MapStyle.Beelzebub, 4, 2, 0.5f, 0.2f, 0.2f, 0.3f, 0.15f, 0.4f),
                    new GameStyle(MapStyle.Monogatari, 5, 2, 0.6f, 0.2f, 0.2f, 0.3f, 0.15f, 0.4f),
                    new GameStyle(MapStyle.Clannad, 5, 2, 0.6f, 0.2f, 0.2f, 0.3f, 0.15f, 0.4f),
                    new GameStyle(MapStyle.KurokoBasketball, 5, 3, 0.6f, 0.3f, 0.2f, 0.3f, 0.2f, 0.4f),
                    new GameStyle(MapStyle.Durarara, 6, 3, 0.6f, 0.3f, 0.2f, 0.3f, 0.2f, 0.4f),
                    new GameStyle(MapStyle.SkullGirls, 6, 3, 0.7f, 0.3f, 0.3f, 0.3f, 0.2f, 0.4f),
                    new GameStyle(MapStyle.Gintama, 6, 3, 0.7f, 0.3f, 0.3f, 0.3f, 0.25f, 0.4f),
                    new GameStyle(MapStyle.Eyes, 7, 4, 0.7f, 0.3f, 0.3f, 0.3f, 0.25f, 0.4f)
                }
            }
        };

    // Shop
    public static readonly Dictionary<IAPStoreManager.PackType, int> CoinsPackAmount = new Dictionary<IAPStoreManager.PackType, int>
    {
        { IAPStoreManager.PackType.Pack1, 500 },
        { IAPStoreManager.PackType.Pack2, 1500 },
        { IAPStoreManager.PackType.Pack3, 5000 }
    };

    /// <summary>
    /// Prices follow CoinsPackAmount pack by pack: 0.99 buys 500 coins and 4.99 buys 5000.
    /// </summary>
    public static readonly Dictionary<IAPStoreManager.PackType, float> CoinsPackPrices = new Dictionary<IAPStoreManager.PackType, float>
    {
        { IAPStoreManager.PackType.Pack1, 0.99f },
        { IAPStoreManager.PackType.Pack2, 2.99f },
        { IAPStoreManager.PackType.Pack3, 4.99f }
    };

    /// <summary>
    /// Manga amounts per pack are 10, 30 and 100; MangaPackPrices below prices them the same way,
    /// so 7.99 buys 100.
    /// </summary>
    public static readonly Dictionary<IAPStoreManager.PackType, int> MangaPackAmount = new Dictionary<IAPStoreManager.PackType, int>
    {
        { IAPStoreManager.PackType.Pack1, 10 },
        { IAPStoreManager.PackType.Pack2, 30 },
        { IAPStoreManager.PackType.Pack3, 100 }
    };

    public static readonly Dictionary<IAPStoreManager.PackType, float> MangaPackPrices = new Dictionary<IAPStoreManager.PackType, float>
    {
        { IAPStoreManager.PackType.Pack1, 0.99f },
        { IAPStoreManager.PackType.Pack2, 2.99f },
        { IAPStoreManager.PackType.Pack3, 7.99f }
    };

    /// <summary>
    /// IAPStoreManager registers each id here as a consumable and, in ProcessPurchase, raises the
    /// coin event for every pack whose id matches; an id shared with the manga table would raise
    /// both events.
    /// </summary>
    public static readonly Dictionary<IAPStoreManager.PackType, string> CoinsPackProductIds = new Dictionary<IAPStoreManager.PackType, string>
    {
        { IAPStoreManager.PackType.Pack1, "coins_pack_1" },
        { IAPStoreManager.PackType.Pack2, "coins_pack_2" },
        { IAPStoreManager.PackType.Pack3, "coins_pack_3" }
    };

    /// <summary>
    /// Scanned the same way for the manga event, so these ids must stay distinct from the coin ids.
    /// </summary>
    public static readonly Dictionary<IAPStoreManager.PackType, string> MangaPackProductIds = new Dictionary<IAPStoreManager.PackType, string>
    {
        { IAPStoreManager.PackType.Pack1, "manga_pack_1" },
        { IAPStoreManager.PackType.Pack2, "manga_pack_2" },
        { IAPStoreManager.PackType.Pack3, "manga_pack_3" }
    };

    // Social
    public const string ShareUrl = "https://example.com/game";
    public const string TwitterShareUrl = "https://twitter.com/intent/tweet?url=";
    public const string SupportEmail = "support@example.com";
    public const string StoreReviewUrl = "market://details?id=com.example.game";
}
