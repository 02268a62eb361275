/*
 * Journal entry for an ability effect, identified by effectName both against live AbilityEffect
 * objects and against saved records. InitializeSaveData creates a fresh Undiscovered record, and
 * the SaveData setter installs a loaded one.
 */
using UnityEngine;

[System.Serializable]
public class JournalCategoryItemAbilityEffect : JournalCategoryItem
{
    public AbilityEffect abilityEffect;

    private JournalCategoryItemDataAbilityEffect saveData;

    public override void InitializeSaveData()
    {
        saveData = new JournalCategoryItemDataAbilityEffect(abilityEffect.effectName);
    }

    public override JournalCategoryItemData SaveData
    {
        get
        {
            return saveData;
        }

        set
        {
            saveData = (JournalCategoryItemDataAbilityEffect)value;
        }
    }

    public override bool IsMatch(Object payload)
    {
        // The payload must be an AbilityEffect; any other type makes the cast throw.
        return abilityEffect.effectName == ((AbilityEffect)payload).effectName;
    }

    public override bool IsMatch(JournalCategoryItemData journalCategoryItemData)
    {
        return abilityEffect.effectName == ((JournalCategoryItemDataAbilityEffect)journalCategoryItemData).abilityEffectName;
    }
}
