/// <summary>
/// Drawing style of the character; every map style is drawn in one of them.
/// </summary>
public enum CharStyle
{
    Chibi,
    Naruto,
    Pixel,
    Shoujo,
    Manga,
    SkullGirls
}
