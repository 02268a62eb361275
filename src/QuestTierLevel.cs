using System;
using UnityEngine;

[Serializable]
public class QuestTierLevel
{
    //The min level required to be of this tier
    public int level;
    public QuestTier questTier;
}

/// <summary>
/// Maps the zero-based tier enum to a one-based difficulty, so the first tier gives 1 and the third
/// gives 3.
/// </summary>
public static class QuestTierExtensionMethods
{
    /// <summary>
    /// Returns the difficulty value of the quest tier
    /// </summary>
    public static int ToValue(this QuestTier questTier)
    {
        return (int)questTier + 1;
    }
}
