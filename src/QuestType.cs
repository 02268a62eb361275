/// <summary>
/// Ten quest goals: enemy kills, some filtered by movement or attack type, then block, breakable
/// and floor goals.
/// </summary>
public enum QuestType
{
    EliminateEnemies,
    EliminateFlyingEnemies,
    EliminateWalkingEnemies,
    EliminateMeleeEnemies,
    EliminateProjectileEnemies,
    DestroyBlocks,
    DestroyMineralBlock,
    DestroyPlantBlock,
    DestroyBreakables,
    CompleteDungeonFloors
}
