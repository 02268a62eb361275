/// <summary>
/// Serializable achievement states: Locked, NewlyUnlocked, then Unlocked, valued 0 to 2.
/// </summary>
[System.Serializable]
public enum AchievementState
{
    Locked,
    NewlyUnlocked,
    Unlocked
}
