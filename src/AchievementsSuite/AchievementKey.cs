/*
 * Identifies each achievement; member names also build its PlayerPrefs and language keys.
 */
namespace AchievementsSuite
{
    public enum AchievementKey
    {
        Jump50,
        Jump500,
        Coins100,
        Coins1000,
        Die10,
        PassLevelsWithoutDeath3,
        LogIn3,
        MagnetBoosterMax,
        DoubleBoosterMax,
        GodModeBoosterMax,
        LifeBoosterMax
    }
}
