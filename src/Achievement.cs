/*
 * Serializable record that pairs an achievement tier and type with the message shown when it is
 * announced.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Achievement {
    public AchievementTier tier;
    public AchievementType type;
    public string message;

    public Achievement(AchievementTier tier, AchievementType type, string message) {
        this.tier = tier;
        this.type = type;
        this.message = message;
    }
    
}
