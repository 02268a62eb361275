/// <summary>
/// Achievement journal category; GetItems returns the same array, typed as the base.
/// </summary>
[System.Serializable]
public class JournalCategoryItemsAchievement : JournalCategoryItems
{
    public JournalCategoryItemAchievement[] items;

    public override JournalCategoryItem[] GetItems()
    {
        return items;
    }
}
