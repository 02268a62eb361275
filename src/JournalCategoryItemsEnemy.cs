/*
 * An enemy category whose GetItems returns its serialized enemy entry array directly.
 */
using System;

[Serializable]
public class JournalCategoryItemsEnemy : JournalCategoryItems
{
    public JournalCategoryItemEnemy[] items;
    
    public override JournalCategoryItem[] GetItems()
    {
        return items;
    }
}
