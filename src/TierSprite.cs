/*
 * GetSprite returns completeSprite for Complete status and availableSprite for every other status.
 */
using UnityEngine;
using System;

[Serializable]
public class TierSprite
{
    public Tier tier;
    public Sprite availableSprite;
    public Sprite completeSprite;

    public Sprite GetSprite(DungeonTierStatus status)
    {
        return status == DungeonTierStatus.Complete ? completeSprite : availableSprite;
    }
}
