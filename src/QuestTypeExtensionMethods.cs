/*
 * Maps each quest type to the broader event type that advances it, so several enemy or block
 * variants share one event kind.
 */
using System;
using UnityEngine;

public static class QuestTypeExtensionMethods
{
    /// <summary>
    /// Get the normilized quest event type for a given quest type
    /// </summary>
    public static QuestEventType ToQuestEventType(this QuestType questType)
    {
        // The type sets checked by the helpers don't overlap, so the order of these branches
        // doesn't change the result.
        if(IsEnemyElimation(questType))
        {
            return QuestEventType.EnemyElimination;
        }
        else if (IsBlockDestruction(questType))
        {
            return QuestEventType.BlockDestruction;
        }
        else if (questType == QuestType.DestroyBreakables)
        {
            return QuestEventType.BreakableDestruction;
        }
        else if (questType == QuestType.CompleteDungeonFloors)
        {
            return QuestEventType.DungeonFloorCompletion;
        }
        else
        {
            // Any quest type not listed in these branches throws instead of falling back to a
            // default.
            throw new System.Exception(string.Format("{0} questType has no questEventType defined", questType));
        }
    }

    /// <summary>
    /// Is the quest type trying to kill enemies
    /// </summary>
    private static bool IsEnemyElimation(this QuestType questType)
    {
        return questType == QuestType.EliminateEnemies 
            || questType == QuestType.EliminateFlyingEnemies 
            || questType == QuestType.EliminateWalkingEnemies
            || questType == QuestType.EliminateMeleeEnemies
            || questType == QuestType.EliminateProjectileEnemies;
    }

    private static bool IsBlockDestruction(this QuestType questType)
    {
        // The general DestroyBlocks type and its mineral and plant variants all count as block
        // destruction.
        return questType == QuestType.DestroyBlocks
            || questType == QuestType.DestroyMineralBlock
            || questType == QuestType.DestroyPlantBlock;
    }
}
