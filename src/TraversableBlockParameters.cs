/*
 * Settings for one kind of traversable block placed in maze corridors: whether to generate it, its
 * axis and block type, and random ranges for its length and spacing.
 */
using System;

using UnityEngine;

[Serializable]
public class TraversableBlockParameters
{
    public bool generate;
    public Axis axis;
    public BlockType blockType;

    public RandomIntRange randomLength;
    public RandomIntRange randomVerticalDistance;
    public RandomIntRange randomHorizontalDistance;

    public bool CanGenerate(Axis corridorAxis)
    {
        // This needs a length range and the distance range for the corridor's own axis; a vertical
        // corridor checks only randomVerticalDistance.
        return ValidIntRange(randomLength) && ((corridorAxis == Axis.Vertical && ValidIntRange(randomVerticalDistance)) || (corridorAxis == Axis.Horizontal && ValidIntRange(randomHorizontalDistance)));
    }

    private bool ValidIntRange(RandomIntRange randomIntRange)
    {
        // A range counts as set when either bound is non-zero.
        return randomIntRange.minValue != 0 || randomIntRange.maxValue != 0;
    }
}
