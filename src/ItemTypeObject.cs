/*
 * Maps an item type to the prefab ItemSpawner instantiates for it.
 */
using System;

[Serializable]
public class ItemTypeObject
{
	public ItemType itemType;

	public ItemObject itemObject;
}
