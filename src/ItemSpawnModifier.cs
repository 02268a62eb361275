/*
 * Pairs a spawn type with parameter overrides ItemSpawner applies for it.
 */
using System;

[Serializable]
public class ItemSpawnModifier
{
	public ItemSpawnType spawnType;

	public ItemSpawnerParameters parameters;
}
