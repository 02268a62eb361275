/// <summary>
/// Classifies spawn types: the mineral-block and plant-block groups, each from Common through
/// Artifact, count as material-block spawns, and only those report IgnoresRarityMinLevel, which
/// ItemSpawner.GetRarity uses to skip clamping rarity to the level.
/// </summary>
public static class ItemSpawnTypeExtensionMethods
{
	public static bool IgnoresRarityMinLevel(this ItemSpawnType itemSpawnType)
	{
		return itemSpawnType.IsMaterialBlockSpawn();
	}

	private static bool IsMaterialBlockSpawn(this ItemSpawnType itemSpawnType)
	{
		return itemSpawnType.IsMineralBlockSpawn() || itemSpawnType.IsPlantBlockSpawn();
	}

	private static bool IsMineralBlockSpawn(this ItemSpawnType itemSpawnType)
	{
		// True for any of the five listed mineral tiers; otherwise true only for
		// MineralBlockArtifact.
		if (itemSpawnType != ItemSpawnType.MineralBlockCommon && itemSpawnType != ItemSpawnType.MineralBlockGood && itemSpawnType != ItemSpawnType.MineralBlockRare && itemSpawnType != ItemSpawnType.MineralBlockEpic && itemSpawnType != ItemSpawnType.MineralBlockLegendary)
		{
			return itemSpawnType == ItemSpawnType.MineralBlockArtifact;
		}
		return true;
	}

	private static bool IsPlantBlockSpawn(this ItemSpawnType itemSpawnType)
	{
		if (itemSpawnType != ItemSpawnType.PlantBlockCommon && itemSpawnType != ItemSpawnType.PlantBlockGood && itemSpawnType != ItemSpawnType.PlantBlockRare && itemSpawnType != ItemSpawnType.PlantBlockEpic && itemSpawnType != ItemSpawnType.PlantBlockLegendary)
		{
			return itemSpawnType == ItemSpawnType.PlantBlockArtifact;
		}
		return true;
	}
}
