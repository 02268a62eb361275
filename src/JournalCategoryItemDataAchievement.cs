/// <summary>
/// Saved journal state for an achievement, keyed by its tier and type together; each new record
/// starts Undiscovered.
/// </summary>
[System.Serializable]
public class JournalCategoryItemDataAchievement : JournalCategoryItemData
{
    public AchievementTier achievementTier;
    public AchievementType achievementType;

    public JournalCategoryItemDataAchievement(AchievementTier achievementTier, AchievementType achievementType) : base(JournalCategoryItemState.Undiscovered)
    {
        this.achievementTier = achievementTier;
        this.achievementType = achievementType;
    }
}
