/// <summary>
/// Saved journal state for an ability effect, keyed by effect name and starting Undiscovered.
/// </summary>
[System.Serializable]
public class JournalCategoryItemDataAbilityEffect : JournalCategoryItemData
{
    public string abilityEffectName;

    public JournalCategoryItemDataAbilityEffect(string abilityEffectName) : base(JournalCategoryItemState.Undiscovered)
    {
        this.abilityEffectName = abilityEffectName;
    }
}
