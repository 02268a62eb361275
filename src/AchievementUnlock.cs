/*
 * Serializable pairing of an achievement with the level that unlocks it and its runtime state.
 */
using UnityEngine;

[System.Serializable]
public class AchievementUnlock {
    public int unlockLevel;
    public Achievement achievement;
    public AchievementState State { get; set; }

}
