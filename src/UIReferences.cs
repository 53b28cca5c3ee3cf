/*
 * A ScriptableObject asset holding shared UI sprites, with lookups for an achievement's icon and a
 * reward type's sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class UIReferences : ScriptableObject
{
    public Sprite DefaultPopupButtonSprite;
    public Sprite ErrorPopupButtonSprite;

    public Sprite CoinSprite;
    public Sprite MangaSprite;

    public AchievementIcon[] AchievementIcons;

    public Sprite GetAchievementIcon(AchievementsSuite.AchievementKey achKey)
    {
        Sprite result = null;

        // Scans every entry without stopping, so with duplicate keys the last match wins; no match
        // logs an error and returns null.
        for (int i = 0, len = AchievementIcons.Length; i < len; i++)
        {
            if (AchievementIcons[i].AchievementInGameKey == achKey)
            {
                result = AchievementIcons[i].Icon;
            }
        }

        if (result == null)
        {
            Debug.LogError("There is no icon for " + achKey);
        }

        return result;
    }

    public Sprite GetRewardSprite(AchievementsSuite.RewardType rewardType)
    {
        Sprite result = null;

        // Reward types other than Coins and Manga return null without a log.
        switch (rewardType)
        {
            case AchievementsSuite.RewardType.Coins:
                result = CoinSprite;
                break;

            case AchievementsSuite.RewardType.Manga:
                result = MangaSprite;
                break;
        }

        return result;
    }
}
