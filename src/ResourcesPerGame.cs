/// <summary>
/// Counters of one run, reported in the progression event when the run ends.
/// </summary>
public class ResourcesPerGame
{
    public int Deaths;
    public int EarnedCoins;
    public int EarnedManga;
    public int LivesUsed;
    public int SpentManga;
    public int Videos;

    public void Reset()
    {
        Deaths = 0;
        EarnedCoins = 0;
        EarnedManga = 0;
        LivesUsed = 0;
        SpentManga = 0;
        Videos = 0;
    }
}
