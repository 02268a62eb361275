/*
 * Saved journal state for a block, keyed by sprite name and starting Undiscovered.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class JournalCategoryItemDataBlock : JournalCategoryItemData
{
    public string name;

    public JournalCategoryItemDataBlock(string name) : base(JournalCategoryItemState.Undiscovered)
    {
        this.name = name;
    }
}
