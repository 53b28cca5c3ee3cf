/*
 * Holds the game style packs and a fixed table of which map styles go with each character style.
 * The constructor fills the table. The pack list starts empty and the save manager fills it on
 * Start, so lookups made before Start find nothing.
 */
using IxveliaGameCore.Scripts;
using System.Collections.Generic;
using UnityEngine;

public class SettingsGameManager : Singleton<SettingsGameManager>
{
    public List<GameStylesPack> GameStylesPacks;
    public Dictionary<CharStyle, List<MapStyle>> AccordanceCharStyles;

    public SettingsGameManager()
    {
        GameStylesPacks = new List<GameStylesPack>();

        AccordanceCharStyles = new Dictionary<CharStyle, List<MapStyle>>();
        // Each character style is added once; Add would throw on a duplicate key while the
        // constructor runs.
        AccordanceCharStyles.Add(CharStyle.Chibi, new List<MapStyle>() { MapStyle.AttackOnTitans, MapStyle.FairyTail, MapStyle.OnePiece, MapStyle.Clannad});
        AccordanceCharStyles.Add(CharStyle.Naruto, new List<MapStyle>() { MapStyle.Naruto, MapStyle.OnePunchMan, MapStyle.FullMetal, MapStyle.Durarara});
        AccordanceCharStyles.Add(CharStyle.Pixel, new List<MapStyle>() { MapStyle.Pokemon, MapStyle.Dragonball, MapStyle.Beelzebub});
        AccordanceCharStyles.Add(CharStyle.Shoujo, new List<MapStyle>() { MapStyle.VampireKnight, MapStyle.TokyoGhoul, MapStyle.Monogatari, MapStyle.Win });
        AccordanceCharStyles.Add(CharStyle.Manga, new List<MapStyle>() { MapStyle.SamuraiChamploo, MapStyle.KurokoBasketball, MapStyle.Gintama });
        AccordanceCharStyles.Add(CharStyle.SkullGirls, new List<MapStyle>() { MapStyle.SkullGirls, MapStyle.Bleach, MapStyle.Eyes });
    }

    private void Start()
    {
        // Passed by ref so the save manager can fill the list or replace the instance this
        // singleton holds.
        Singleton<SaveManager>.Instance.LoadGameStylesPacks(ref GameStylesPacks);
    }

    /// <summary>
    /// Linear search that returns the first pack whose PackType matches; when none matches it logs
    /// an error and returns null.
    /// </summary>
    public GameStylesPack GetGameStylePack(GameStylesPack.GameStylePack gameStylePack)
    {
        GameStylesPack result = null;

        for (int i = 0; i < GameStylesPacks.Count; i++)
        {
            if (GameStylesPacks[i].PackType == gameStylePack)
            {
                return GameStylesPacks[i];
            }
        }
        if (result == null)
        {
            Debug.LogError("Result == null");
        }
        return result;
    }
}
