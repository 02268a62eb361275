/*
 * Journal entry for an achievement, identified by the pair of tier and type; name and description
 * are display text only. InitializeSaveData makes a new Undiscovered record holding that pair, and
 * SaveData swaps records in and out.
 */
using UnityEngine;

[System.Serializable]
public class JournalCategoryItemAchievement : JournalCategoryItem
{
    public AchievementTier achievementTier;
    public AchievementType achievementType;

    public string name;
    public string description;

    private JournalCategoryItemDataAchievement saveData;

    public override void InitializeSaveData()
    {
        saveData = new JournalCategoryItemDataAchievement(achievementTier, achievementType);
    }

    public override JournalCategoryItemData SaveData
    {
        get
        {
            return saveData;
        }

        set
        {
            saveData = (JournalCategoryItemDataAchievement)value;
        }
    }

    public override bool IsMatch(Object payload)
    {
        // The payload must be an AchievementBadge; the match uses the achievement it carries.
        Achievement achievement = ((AchievementBadge)payload).Achievement;
        return achievementTier == achievement.tier && achievementType == achievement.type;
    }

    public override bool IsMatch(JournalCategoryItemData journalCategoryItemData)
    {
        JournalCategoryItemDataAchievement journalCategoryItemDataAchievement = (JournalCategoryItemDataAchievement)journalCategoryItemData;
        // Tier and type must both agree, so the same type at another tier is a different entry.
        return achievementTier == journalCategoryItemDataAchievement.achievementTier && achievementType == journalCategoryItemDataAchievement.achievementType;
    }
}
