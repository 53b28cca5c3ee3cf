/*
 * The two reward kinds, one per game currency: coins and manga.
 */
namespace AchievementsSuite
{
    public enum RewardType
    {
        Coins,
        Manga
    }
}
