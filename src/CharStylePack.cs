public class CharStylePack
{
    public static class CharStyles
    {
        /// <summary>
        /// The black-and-white character style, whose maps take the black-and-white traps.
        /// </summary>
        public const CharStyle BW = CharStyle.Manga;
    }
}
