/*
 * Journal detail panel for an achievement, filled by SetAchievement with the entry's icon, name
 * and description; Awake must run first to find the description text.
 */
using UnityEngine;

public class JournalCategoryItemInfoAchievement : JournalCategoryItemInfo
{
    private ShadowText descriptionText;

    protected override void Awake()
    {
        base.Awake();

        descriptionText = RightPanel.Find("DescriptionText").GetComponent<ShadowText>();
    }

    public void SetAchievement(JournalCategoryItemAchievement journalCategoryItemAchievement)
    {
        iconImage.sprite = journalCategoryItemAchievement.icon;
        nameText.SetText(journalCategoryItemAchievement.name);
        descriptionText.SetText(journalCategoryItemAchievement.description);
    }
}
