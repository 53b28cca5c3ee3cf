/// <summary>
/// Tuning of one map style: its length in long sections, the manga it holds and the share of each
/// kind of object per section.
/// </summary>
public class GameStyle
{
    public MapStyle Style;
    public int StyleLength;
    public int MangaAmount;
    public float PratformsAmountPercent;
    public float HangObjectsAmountPercent;
    public float SlidingTrapsAmountPercent;
    public float BoostersAmountPercent;
    public float EnemiesAmountPercent;
    public float CoinsAmountPercent;

    public GameStyle(MapStyle style, int styleLength, int mangaAmount, float platforms, float hangObjects,
        float slidingTraps, float boosters, float enemies, float coins)
    {
        Style = style;
        StyleLength = styleLength;
        MangaAmount = mangaAmount;
        PratformsAmountPercent = platforms;
        HangObjectsAmountPercent = hangObjects;
        SlidingTrapsAmountPercent = slidingTraps;
        BoostersAmountPercent = boosters;
        EnemiesAmountPercent = enemies;
        CoinsAmountPercent = coins;
    }
}
