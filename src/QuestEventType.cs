/// <summary>
/// Quest event kinds: enemy, block, breakable and dungeon floor events.
/// </summary>
public enum QuestEventType
{
    EnemyElimination,
    BlockDestruction,
    BreakableDestruction,
    DungeonFloorCompletion
}
