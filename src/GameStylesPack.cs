/*
 * Holds one pack's styles, manga price and unlock state. Unlock sets the flag and persists it
 * through SaveManager; Select stores this instance in Config.SelectedGameStylesPack, which
 * GameManager and MapManager read.
 */
using System.Collections.Generic;

/// <summary>
/// A pack of map styles, opened once the player has collected enough manga.
/// </summary>
public class GameStylesPack
{
    public enum GameStylePack
    {
        GameStylesPack1,
        GameStylesPack2
    }

    public GameStylePack PackType;
    public List<GameStyle> Styles;
    public int MangaAmountToOpen;

    /// <summary>
    /// Only the constructor and Unlock change it.
    /// </summary>
    public bool IsUnlocked { get; private set; }

    public GameStylesPack(GameStylePack packType, List<GameStyle> styles, int mangaAmountToOpen, bool isUnlocked)
    {
        PackType = packType;
        Styles = styles;
        MangaAmountToOpen = mangaAmountToOpen;
        IsUnlocked = isUnlocked;
    }

    public void Unlock()
    {
        IsUnlocked = true;
        Singleton<SaveManager>.Instance.SaveGameStylesPackUnlocked(PackType);
    }

    public void Select()
    {
        Config.SelectedGameStylesPack = this;
    }
}
