/*
 * Pairs a level with a bomb size, for BossParameters.bombSizeMinLevels.
 */
using System;

[Serializable]
public class LevelBombSize
{
    public int level;
    public BombSize bombSize;
}
