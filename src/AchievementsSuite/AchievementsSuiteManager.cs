/*
 * Keeps a progress counter per measurer type and completes achievements from a fixed list when a
 * counter reaches its target. Within this class, UpdateMeasurer is the only method that completes
 * an achievement and raises OnAchievementCompleted. The other methods read or clear the
 * reward-pending flag that completion sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AchievementsSuite
{
    /// <summary>
    /// Measurers count what the player does; an achievement completes when its measurer reaches the
    /// condition amount. All progress is read from and written to PlayerPrefs on each access.
    /// </summary>
    public static class AchievementsSuiteManager
    {
        public static event Action<Achievement> OnAchievementCompleted;

        /// <summary>
        /// Built once at type initialization, with one Measurer per MeasurerType value, so indexing
        /// by any enum value finds an entry.
        /// </summary>
        public static readonly Dictionary<MeasurerType, Measurer> Measurers = Enum.GetValues(typeof(MeasurerType))
            .Cast<MeasurerType>().ToDictionary(type => type, type => new Measurer(type));

        /// <summary>
        /// Each AchievementKey appears here exactly once, so the lookup by key in
        /// SetTakenCompletedAchievement always finds an entry.
        /// </summary>
        public static readonly List<Achievement> Achievements = new List<Achievement>
        {
            new Achievement(AchievementKey.Jump50, MeasurerType.Jump, 50, RewardType.Coins, 100),
            new Achievement(AchievementKey.Jump500, MeasurerType.Jump, 500, RewardType.Manga, 5),
            new Achievement(AchievementKey.Coins100, MeasurerType.Coins, 100, RewardType.Coins, 50),
            new Achievement(AchievementKey.Coins1000, MeasurerType.Coins, 1000, RewardType.Manga, 5),
            new Achievement(AchievementKey.Die10, MeasurerType.DieTimes, 10, RewardType.Coins, 100),
            new Achievement(AchievementKey.PassLevelsWithoutDeath3, MeasurerType.PassLevelsWithoutDeath, 3, RewardType.Manga, 5),
            new Achievement(AchievementKey.LogIn3, MeasurerType.LogIn, 3, RewardType.Coins, 100),
            new Achievement(AchievementKey.MagnetBoosterMax, MeasurerType.MagnetBoosterLevel, 4, RewardType.Manga, 3),
            new Achievement(AchievementKey.DoubleBoosterMax, MeasurerType.DoubleBoosterLevel, 4, RewardType.Manga, 3),
            new Achievement(AchievementKey.GodModeBoosterMax, MeasurerType.GodModeBoosterLevel, 4, RewardType.Manga, 3),
            new Achievement(AchievementKey.LifeBoosterMax, MeasurerType.LifeBoosterLevel, 4, RewardType.Manga, 3)
        };

        public static void UpdateMeasurer(MeasurerType type, int amount)
        {
            // The amount is added rather than assigned, so callers pass increments and the check
            // below compares the running total.
            Measurers[type].Amount += amount;

            foreach (Achievement achievement in Achievements)
            {
                // Example: with Jump at 48, adding 3 gives 51, which completes Jump50 but not
                // Jump500; an already completed achievement is skipped, so the event fires once
                // per achievement.
                if (achievement.Condition.Measurer == type && !achievement.Completed
                    && Measurers[type].Amount >= achievement.Condition.Amount)
                {
                    // Both flags are written before the event, so handlers already see the
                    // achievement as completed and waiting for its reward.
                    achievement.Completed = true;
                    achievement.NeedToTakeAfterComplete = true;
                    OnAchievementCompleted?.Invoke(achievement);
                }
            }
        }

        public static void ResetMeasurerProgress(MeasurerType type)
        {
            // Only the counter is zeroed; achievements already completed keep their flags.
            Measurers[type].Amount = 0;
        }

        /// <summary>
        /// Whether any completed achievement still waits for its reward to be taken.
        /// </summary>
        public static bool HasCompletedAchievements()
        {
            return GetCompletedNotTakenAchievements().Count > 0;
        }

        public static List<Achievement> GetCompletedNotTakenAchievements()
        {
            return Achievements.FindAll(achievement => achievement.Completed && achievement.NeedToTakeAfterComplete);
        }

        public static void SetTakenCompletedAchievement(AchievementKey key)
        {
            // Completed stays true, so the achievement leaves the not-taken list for good and
            // cannot complete again.
            Achievements.Find(achievement => achievement.InGameKey == key).NeedToTakeAfterComplete = false;
        }
    }
}
