using System.Collections.Generic;

public static class StylesManager
{
    /// <summary>
    /// The character style whose list holds the map style; a map style in no list (Grass) gets the
    /// first character style.
    /// </summary>
    public static CharStyle GetCharStyle(MapStyle mapStyle)
    {
        foreach (KeyValuePair<CharStyle, List<MapStyle>> pair in Singleton<SettingsGameManager>.Instance.AccordanceCharStyles)
        {
            if (pair.Value.Contains(mapStyle))
            {
                return pair.Key;
            }
        }

        return default(CharStyle);
    }
}
