/*
 * Reads each booster type's saved level, passes every nonzero level to its matching measurer
 * through AchievementsSuiteManager.UpdateMeasurer, then records through SaveManager that this
 * check has run.
 */
using System;
using AchievementsSuite;

/// <summary>
/// Counts the booster levels bought before the achievements existed towards their achievements.
/// </summary>
public static class CheckPrevUpgradedBoosters
{
    public static void Check()
    {
        foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
        {
            int level = Singleton<SaveManager>.Instance.LoadBoosterLevel(type);
            // Level 0 leaves the measurer untouched.
            if (level > 0)
            {
                AchievementsSuiteManager.UpdateMeasurer(GetMeasurer(type), level);
            }
        }

        // Saved after the loop, once every type has been counted.
        Singleton<SaveManager>.Instance.SaveCheckedBoosterLevelsForAch();
    }

    private static MeasurerType GetMeasurer(BoosterType type)
    {
        switch (type)
        {
            case BoosterType.Magnet:
                return MeasurerType.MagnetBoosterLevel;
            case BoosterType.Double:
                return MeasurerType.DoubleBoosterLevel;
            case BoosterType.GodMode:
                return MeasurerType.GodModeBoosterLevel;
            // Life, and any type not listed, maps to LifeBoosterLevel.
            default:
                return MeasurerType.LifeBoosterLevel;
        }
    }
}
