/*
 * Journal entry for a block type, identified by its icon sprite's name, which is also what the
 * save record stores.
 */
using UnityEngine;

[System.Serializable]
public class JournalCategoryItemBlock : JournalCategoryItem
{
    public string name;
    public string description;
    public int health;

    private JournalCategoryItemDataBlock saveData;

    public override void InitializeSaveData()
    {
        saveData = new JournalCategoryItemDataBlock(icon.name);
    }

    public override JournalCategoryItemData SaveData
    {
        get
        {
            return saveData;
        }

        set
        {
            saveData = (JournalCategoryItemDataBlock)value;
        }
    }

    public override bool IsMatch(Object payload)
    {
        // Matches when the block's sprite has the same name as this entry's icon, so the two must
        // share a sprite name.
        return icon.name == ((Block)payload).Sprite.name;
    }

    public override bool IsMatch(JournalCategoryItemData journalCategoryItemData)
    {
        return icon.name == ((JournalCategoryItemDataBlock)journalCategoryItemData).name;
    }
}
