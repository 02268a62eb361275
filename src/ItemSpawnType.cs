/// <summary>
/// Thirty-three spawn sources; the chest, mineral block and plant block groups each run six grades
/// in the same order, Common, Good, Rare, Epic, Legendary, Artifact.
/// </summary>
public enum ItemSpawnType
{
    Default,
    Breakable,
    Enemy,
    EnemyElite,
    EnemyBoss,
    EnemyCoin,
    ChestCommon,
    ChestGood,
    ChestRare,
    ChestEpic,
    ChestLegendary,
    ChestArtifact,
    MineralBlockCommon,
    MineralBlockGood,
    MineralBlockRare,
    MineralBlockEpic,
    MineralBlockLegendary,
    MineralBlockArtifact,
    PlantBlockCommon,
    PlantBlockGood,
    PlantBlockRare,
    PlantBlockEpic,
    PlantBlockLegendary,
    PlantBlockArtifact,
    DestructibleBlock,
    GemBlock,
    Vendor,
    EnemyBossFood,
    SlotMachineCoin,
    SlotMachineGem,
    SlotMachineMineral,
    SlotMachineItem,
    AlchemyRecipe
}
