/*
 * Journal detail panel for an ability effect. Awake finds its extra text fields under the base
 * panels. SetAbilityEffect then fills the icon, name, stack-count text and description from the
 * entry's effect.
 */
using UnityEngine;

public class JournalCategoryItemInfoAbilityEffect : JournalCategoryItemInfo
{
    private ShadowText stackCountText;
    private ShadowText descriptionText;

    protected override void Awake()
    {
        base.Awake();

        // Child names must match the prefab exactly; otherwise Find returns null and the
        // GetComponent call throws.
        stackCountText = LeftPanel.Find("StackCountText").GetComponent<ShadowText>();
        descriptionText = RightPanel.Find("DescriptionText").GetComponent<ShadowText>();
    }

    public void SetAbilityEffect(JournalCategoryItemAbilityEffect journalCategoryItemAbilityEffect)
    {
        iconImage.sprite = journalCategoryItemAbilityEffect.icon;
        nameText.SetText(journalCategoryItemAbilityEffect.abilityEffect.effectName);
        stackCountText.SetText(journalCategoryItemAbilityEffect.abilityEffect.StackCountText);
        descriptionText.SetText(journalCategoryItemAbilityEffect.abilityEffect.GetDescription());
    }
}
