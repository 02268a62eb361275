/// <summary>
/// Block journal category; GetItems returns the same array, typed as the base.
/// </summary>
[System.Serializable]
public class JournalCategoryItemsBlock : JournalCategoryItems
{
    public JournalCategoryItemBlock[] items;

    public override JournalCategoryItem[] GetItems()
    {
        return items;
    }
}
