/*
 * Journal detail panel for a block. Awake finds the health text under LeftPanel's HealthPanel and
 * the description under RightPanel. SetBlock then fills them with the entry's values.
 */
using UnityEngine;

public class JournalCategoryItemInfoBlock : JournalCategoryItemInfo
{
    private ShadowText healthText;
    private ShadowText descriptionText;

    protected override void Awake()
    {
        base.Awake();

        healthText = LeftPanel.Find("HealthPanel").Find("HealthText").GetComponent<ShadowText>();
        descriptionText = RightPanel.Find("DescriptionText").GetComponent<ShadowText>();
    }

    public void SetBlock(JournalCategoryItemBlock journalCategoryItemBlock)
    {
        iconImage.sprite = journalCategoryItemBlock.icon;
        nameText.SetText(journalCategoryItemBlock.name);
        // Health is shown as plain integer text.
        healthText.SetText(journalCategoryItemBlock.health.ToString());
        descriptionText.SetText(journalCategoryItemBlock.description);
    }
}
