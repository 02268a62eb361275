/*
 * Pairs a level with a boss mechanic, for BossParameters.mechanicMinLevels.
 */
using System;

[Serializable]
public class LevelBossMechanic
{
    public int level;
    public BossMechanic bossMechanic;
}
