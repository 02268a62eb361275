/*
 * Inspector entry that links an achievement type to the icon prefab shown on its badge.
 */
using UnityEngine;

[System.Serializable]
public class AchievementIcon {
    public AchievementType type;
    public GameObject icon;

}
