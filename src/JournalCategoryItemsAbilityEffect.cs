/// <summary>
/// Ability-effect journal category; GetItems returns the same array, typed as the base.
/// </summary>
[System.Serializable]
public class JournalCategoryItemsAbilityEffect : JournalCategoryItems
{
    public JournalCategoryItemAbilityEffect[] items;

    public override JournalCategoryItem[] GetItems()
    {
        return items;
    }
}
