/*
 * A mineral block whose rarity sets both its sprite and the spawn type it reports. Common and any
 * rarity not listed map to the common mineral spawn type.
 */
using UnityEngine;

public class MineralBlock : RarityBlock
{
    public void SetType(Rarity rarity, Sprite sprite)
    {
        this.rarity = rarity;
        // Uses the renderer cached in Awake, so SetType must run after Awake.
        spriteRenderer.sprite = sprite;
    }

    public override ItemSpawnType GetItemSpawnType()
    {
        switch (rarity)
        {
            case Rarity.Good: return ItemSpawnType.MineralBlockGood;
            case Rarity.Rare: return ItemSpawnType.MineralBlockRare;
            case Rarity.Epic: return ItemSpawnType.MineralBlockEpic;
            case Rarity.Legendary: return ItemSpawnType.MineralBlockLegendary;
            case Rarity.Artifact: return ItemSpawnType.MineralBlockArtifact;
            default: return ItemSpawnType.MineralBlockCommon;
        }
    }
}
