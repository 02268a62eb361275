/// <summary>
/// A per-layout spawn entry holding the minimum level, storm settings and counts for enemies,
/// torches and breakables.
/// </summary>
[System.Serializable]
public class DungeonSpawnParameters
{
    public GridLayoutType gridLayout;
    public int minLevel;
    public float stormSize;
    public float stormSpawnDelay;
    public IntToggle enemySpawnCount;
    public IntToggle torchSpawnCount;
    public IntToggle breakableSpawnCount;
}
