/*
 * A quest template plus its progress. Quests copies a template and sets a tier, which fixes the
 * target as value times the tier's value. Progress counts up from events whose type matches the
 * quest, up to the target. The "{v}" placeholder in the two description templates is filled with
 * the target or with the current progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Quest
{
    public QuestType questType;
    public Sprite icon;
    public string posterDescriptionTemplate;
    public string trackerDescriptionTemplate;
    public int value;

    public QuestTier Tier { get; private set; }
    public QuestStatus Status { get; set; }

    private int totalValue;
    private int currentValue;

    /// <summary>
    /// The copy starts with no progress, whatever the progress of the source quest.
    /// </summary>
    public Quest(Quest quest)
    {
        questType = quest.questType;
        icon = quest.icon;
        posterDescriptionTemplate = quest.posterDescriptionTemplate;
        trackerDescriptionTemplate = quest.trackerDescriptionTemplate;
        value = quest.value;
        // Keep SetTier separate as this resets totalValue
        SetTier(quest.Tier);
        Status = quest.Status;
        currentValue = 0;
    }

    public string GetPosterDescription()
    {
        // Every "{v}" becomes the target. If the target is 15, "Slay {v}" reads "Slay 15".
        return posterDescriptionTemplate.Replace("{v}", totalValue.ToString());
    }

    public string GetTrackerDescription()
    {
        // Every "{v}" becomes progress over the target, such as "4/15".
        return trackerDescriptionTemplate.Replace("{v}", string.Format("{0}/{1}", currentValue, totalValue));
    }

    /// <summary>
    /// A target of zero counts as complete from the start.
    /// </summary>
    public bool IsComplete => currentValue >= totalValue;

    public void SetTier(QuestTier tier)
    {
        Tier = tier;
        // The target is recalculated and current progress is kept. With value 5 and a tier whose
        // ToValue is 3, the target is 15.
        totalValue = value * tier.ToValue();
    }

    /// <summary>
    /// Returns whether progress was made. Only accepted quests whose type maps to this event type
    /// count. Kills and block breaks add 1 each and ignore value. Other matching events add value.
    /// </summary>
    public bool TriggerQuestEvent(QuestEventType questEventType, UnityEngine.Object payload = null, int value = 1)
    {
        var progressed = false;
        if (Status == QuestStatus.Accepted && questEventType == questType.ToQuestEventType())
        {
            switch (questEventType)
            {
                case QuestEventType.EnemyElimination:
                    progressed = ShouldProgressQuest((Enemy)payload, questType) && IncrementCurrentValue(1);
                    break;
                case QuestEventType.BlockDestruction:
                    progressed = ShouldProgressQuest((Block)payload, questType) && IncrementCurrentValue(1);
                    break;
                default:
                    progressed = IncrementCurrentValue(value);
                    break;
            }
        }
        return progressed;
    }

    private bool IncrementCurrentValue(int amount = 1)
    {
        // A quest already at its target takes no more progress and returns false.
        if (currentValue < totalValue)
        {
            currentValue += amount;
            if (currentValue >= totalValue)
            {
                // Overshoot is clamped. At 13 of 15, adding 5 stops at 15 and still returns true.
                currentValue = totalValue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the enemy against the quest's filter. Quest types not listed here never count an
    /// enemy.
    /// </summary>
    private bool ShouldProgressQuest(Enemy enemy, QuestType questType)
    {
        switch (questType)
        {
            case QuestType.EliminateEnemies:
                return true;
            case QuestType.EliminateFlyingEnemies:
                return enemy.enemyMovementType == EnemyMovementType.Flyer;
            case QuestType.EliminateWalkingEnemies:
                return enemy.enemyMovementType == EnemyMovementType.Walker;
            case QuestType.EliminateMeleeEnemies:
                return enemy.combat.basicAbilityType == AbilityType.Melee;
            case QuestType.EliminateProjectileEnemies:
                return enemy.combat.basicAbilityType == AbilityType.Projectile;
        }
        return false;
    }

    /// <summary>
    /// Checks the block against the quest's filter. Quest types not listed here never count a
    /// block.
    /// </summary>
    private bool ShouldProgressQuest(Block block, QuestType questType)
    {
        switch (questType)
        {
            case QuestType.DestroyBlocks:
                return true;
            case QuestType.DestroyMineralBlock:
                return block.blockType == BlockType.Mineral;
            case QuestType.DestroyPlantBlock:
                return block.blockType == BlockType.Plant;
        }
        return false;
    }

    public override string ToString()
    {
        return string.Format("{0} - {1}", Tier, questType);
    }
}
