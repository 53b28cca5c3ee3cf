/*
 * Kinds of progress a Measurer counts; each member's name is part of its PlayerPrefs key.
 */
namespace AchievementsSuite
{
    public enum MeasurerType
    {
        Jump,
        Coins,
        DieTimes,
        PassLevelsWithoutDeath,
        LogIn,
        MagnetBoosterLevel,
        DoubleBoosterLevel,
        GodModeBoosterLevel,
        LifeBoosterLevel
    }
}
