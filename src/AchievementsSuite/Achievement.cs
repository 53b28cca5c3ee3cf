/*
 * Describes one achievement: its key, the language keys derived from that key, its reward and its
 * condition, with completion state kept outside its fields.
 */
using UnityEngine;

namespace AchievementsSuite
{
    /// <summary>
    /// Its completed and reward-taken flags live in PlayerPrefs only.
    /// </summary>
    public class Achievement
    {
        private const string CompletedKey = "Achievement_Completed_";
        private const string NeedToTakeKey = "Achievement_NeedToTake_";

        public AchievementKey InGameKey;
        public string TitleLangKey;
        public string DescLangKey;
        public RewardType Reward;
        public int RewardAmount;
        public AchievementCondition Condition;

        public Achievement(AchievementKey key, MeasurerType measurer, int amount, RewardType reward, int rewardAmount)
        {
            InGameKey = key;
            // Concatenating an enum uses the member name, so Jump50 gives AchJump50Title and
            // AchJump50Desc.
            TitleLangKey = "Ach" + key + "Title";
            DescLangKey = "Ach" + key + "Desc";
            Reward = reward;
            RewardAmount = rewardAmount;
            Condition = new AchievementCondition(measurer, amount);
        }

        public Sprite IconSprite
        {
            // Null when SaveManager.UIReferences is null, because the null-conditional stops the
            // lookup.
            get { return SaveManager.UIReferences?.GetAchievementIcon(InGameKey); }
        }

        public bool Completed
        {
            // GetInt returns 0 for a missing key, so an achievement never saved reads as not
            // completed; for Jump50 the key is Achievement_Completed_Jump50.
            get { return PlayerPrefs.GetInt(CompletedKey + InGameKey) == 1; }
            internal set { PlayerPrefs.SetInt(CompletedKey + InGameKey, value ? 1 : 0); }
        }

        /// <summary>
        /// Completed with the reward not taken yet.
        /// </summary>
        public bool NeedToTakeAfterComplete
        {
            get { return PlayerPrefs.GetInt(NeedToTakeKey + InGameKey) == 1; }
            internal set { PlayerPrefs.SetInt(NeedToTakeKey + InGameKey, value ? 1 : 0); }
        }
    }
}
