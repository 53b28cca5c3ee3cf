/*
 * Stores coins, mangas, booster levels, pack unlocks, selected and completed styles, game counters
 * and settings flags in PlayerPrefs, one key per value. Booleans are stored as 1 or 0 ints through
 * LoadBool and SaveBool. Per-booster and per-pack keys append the enum's name to a prefix, so
 * renaming an enum member loses its saved value. Awake also publishes the inspector-set References
 * as the static UIReferences.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every saved value of the game, kept in PlayerPrefs.
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
    private const string CoinsKey = "Coins";
    private const string MangasKey = "Mangas";
    private const string BoosterLevelKey = "BoosterLevel_";
    private const string CheckedBoosterLevelsForAchKey = "CheckedBoosterLevelsForAch";
    private const string PackUnlockedKey = "PackUnlocked_";
    /// <summary>
    /// The key is the prefix plus the pack's enum name, for example SelectedStyle_GameStylesPack2.
    /// </summary>
    private const string SelectedStyleKey = "SelectedStyle_";
    private const string LastCompletedStyleKey = "LastCompletedStyle_";
    private const string GamesPlayedKey = "GamesPlayed";
    private const string GamesLeftToShowInterstitialAdsKey = "GamesLeftToShowInterstitialAds";
    private const string DontShowRateUsKey = "DontShowRateUs";
    private const string FacebookSharedKey = "FacebookShared";
    private const string TwitterSharedKey = "TwitterShared";
    private const string MusicEnabledKey = "MusicEnabled";
    private const string SoundsEnabledKey = "SoundsEnabled";
    private const string TutorialCompletedKey = "TutorialCompleted";

    public static UIReferences UIReferences;

    public UIReferences References;

    protected override bool Awake()
    {
        // Only an instance whose base.Awake returns true sets the static UIReferences, so a
        // rejected instance leaves the existing one in place.
        if (!base.Awake())
        {
            return false;
        }

        UIReferences = References;
        return true;
    }

    public int LoadCoins()
    {
        // PlayerPrefs gives 0 for a key never saved, so a fresh install starts with 0 coins, 0
        // mangas and booster level 0.
        return PlayerPrefs.GetInt(CoinsKey);
    }

    public void SaveCoins(int coins)
    {
        PlayerPrefs.SetInt(CoinsKey, coins);
    }

    public int LoadMangas()
    {
        return PlayerPrefs.GetInt(MangasKey);
    }

    public void SaveMangas(int mangas)
    {
        PlayerPrefs.SetInt(MangasKey, mangas);
    }

    public int LoadBoosterLevel(BoosterType type)
    {
        return PlayerPrefs.GetInt(BoosterLevelKey + type);
    }

    public void SaveBoosterLevel(BoosterType type, int level)
    {
        PlayerPrefs.SetInt(BoosterLevelKey + type, level);
    }

    public bool LoadCheckedBoosterLevelsForAch()
    {
        return LoadBool(CheckedBoosterLevelsForAchKey, false);
    }

    public void SaveCheckedBoosterLevelsForAch()
    {
        SaveBool(CheckedBoosterLevelsForAchKey, true);
    }

    public void LoadGameStylesPacks(ref List<GameStylesPack> packs)
    {
        // The list is rebuilt in place with one entry per GameStylePack value, in enum order. Each
        // entry gets its own copy of the pack's Config style list, and packs never saved read as
        // locked.
        packs.Clear();
        foreach (GameStylesPack.GameStylePack pack in Enum.GetValues(typeof(GameStylesPack.GameStylePack)))
        {
            packs.Add(new GameStylesPack(pack, new List<GameStyle>(Config.PackStyles[pack]),
                Config.PackMangaAmountToOpen[pack], LoadBool(PackUnlockedKey + pack, false)));
        }
    }

    public void SaveGameStylesPackUnlocked(GameStylesPack.GameStylePack pack)
    {
        SaveBool(PackUnlockedKey + pack, true);
    }

    public MapStyle LoadSelectedMapStyle(GameStylesPack.GameStylePack pack)
    {
        // With nothing saved, the selected style is the first style of the pack's Config list.
        return (MapStyle)PlayerPrefs.GetInt(SelectedStyleKey + pack, (int)Config.PackStyles[pack][0].Style);
    }

    public void SaveSelectedStyle(MapStyle style, GameStylesPack.GameStylePack pack)
    {
        PlayerPrefs.SetInt(SelectedStyleKey + pack, (int)style);
    }

    public int LoadLastCompletedGameStyle(GameStylesPack.GameStylePack pack)
    {
        // -1 means no style of the pack has been completed yet, so completing index 0 still counts
        // as progress.
        return PlayerPrefs.GetInt(LastCompletedStyleKey + pack, -1);
    }

    public void SaveCompleteGameStyle(int styleIndex, GameStylesPack.GameStylePack pack)
    {
        // Only the highest index is kept. With 3 saved, completing 2 leaves 3, while completing 5
        // stores 5.
        if (styleIndex > LoadLastCompletedGameStyle(pack))
        {
            PlayerPrefs.SetInt(LastCompletedStyleKey + pack, styleIndex);
        }
    }

    public void SaveEndGame()
    {
        // Each finished game raises the played count by one and lowers the interstitial countdown
        // by one. The countdown starts from Config.GamesToShowInterstitialAds when unsaved, is not
        // stopped at zero here, and is restored by ResetGamesLeftToShowInterstitialAds.
        PlayerPrefs.SetInt(GamesPlayedKey, LoadGamesPlayedAmount() + 1);
        PlayerPrefs.SetInt(GamesLeftToShowInterstitialAdsKey, LoadGamesLeftToShowInterstitialAds() - 1);
        // Coins and mangas are written from the managers' current values at the end of each game.
        SaveCoins(Singleton<CoinsManager>.Instance.Coins.Value);
        SaveMangas(Singleton<MangaItemManager>.Instance.Mangas.Value);
    }

    public int LoadGamesPlayedAmount()
    {
        return PlayerPrefs.GetInt(GamesPlayedKey);
    }

    public int LoadGamesLeftToShowInterstitialAds()
    {
        return PlayerPrefs.GetInt(GamesLeftToShowInterstitialAdsKey, Config.GamesToShowInterstitialAds);
    }

    public void ResetGamesLeftToShowInterstitialAds()
    {
        PlayerPrefs.SetInt(GamesLeftToShowInterstitialAdsKey, Config.GamesToShowInterstitialAds);
    }

    public bool LoadDontShowRateUs()
    {
        return LoadBool(DontShowRateUsKey, false);
    }

    public void SaveDontShowRateUs()
    {
        SaveBool(DontShowRateUsKey, true);
    }

    public bool LoadFacebookShared()
    {
        return LoadBool(FacebookSharedKey, false);
    }

    public void SaveFacebookShared()
    {
        SaveBool(FacebookSharedKey, true);
    }

    public bool LoadTwitterShared()
    {
        return LoadBool(TwitterSharedKey, false);
    }

    public void SaveTwitterShared()
    {
        SaveBool(TwitterSharedKey, true);
    }

    public bool LoadMusicEnabled()
    {
        // Music and sounds default to on, while the other flags default to off.
        return LoadBool(MusicEnabledKey, true);
    }

    public void SaveMusicEnabled(bool enabled)
    {
        SaveBool(MusicEnabledKey, enabled);
    }

    public bool LoadSoundsEnabled()
    {
        return LoadBool(SoundsEnabledKey, true);
    }

    public void SaveSoundsEnabled(bool enabled)
    {
        SaveBool(SoundsEnabledKey, enabled);
    }

    public bool LoadTutorialCompleted()
    {
        return LoadBool(TutorialCompletedKey, false);
    }

    public void SaveTutorialCompleted()
    {
        SaveBool(TutorialCompletedKey, true);
    }

    public void ResetTutorialCompleted()
    {
        SaveBool(TutorialCompletedKey, false);
    }

    private static bool LoadBool(string key, bool defaultValue)
    {
        // Any stored int other than 1 reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    private static void SaveBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
