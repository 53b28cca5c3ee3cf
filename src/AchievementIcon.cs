/*
 * Serializable pairing of an achievement key with its icon sprite.
 */
using System;
using AchievementsSuite;
using UnityEngine;

[Serializable]
public class AchievementIcon
{
    public AchievementKey AchievementInGameKey;
    public Sprite Icon;
}
