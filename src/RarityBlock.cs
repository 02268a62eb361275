/*
 * Shares a rarity field between item-dropping blocks; subclasses set it in SetType.
 */
using UnityEngine;

public abstract class RarityBlock : ItemSpawnBlock
{
    protected Rarity rarity;
}
