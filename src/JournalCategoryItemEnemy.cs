/*
 * Journal entry for an enemy archtype. The save record stores the descriptor's archtype. Both
 * IsMatch overloads compare against that archtype, one with a live Enemy and one with a saved
 * record.
 */
using UnityEngine;

[System.Serializable]
public class JournalCategoryItemEnemy : JournalCategoryItem
{
    public EnemyDescriptor enemyDescriptor;

    private JournalCategoryItemDataEnemy saveData;

    public override void InitializeSaveData()
    {
        saveData = new JournalCategoryItemDataEnemy(enemyDescriptor.archtype);
    }

    public override JournalCategoryItemData SaveData
    {
        get
        {
            return saveData;
        }

        set
        {
            saveData = (JournalCategoryItemDataEnemy)value;
        }
    }

    public override bool IsMatch(Object payload)
    {
        // The payload must be an Enemy; any other type makes the cast throw.
        return enemyDescriptor.archtype == ((Enemy)payload).archtype;
    }

    public override bool IsMatch(JournalCategoryItemData journalCategoryItemData)
    {
        return enemyDescriptor.archtype == ((JournalCategoryItemDataEnemy)journalCategoryItemData).enemyArchtype;
    }
}
