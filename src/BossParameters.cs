/*
 * Inspector tuning for a boss, covering mechanic timing, level-gated mechanic and bomb-size
 * tables, sounds, and spawn counts, frequencies and delays for food rifts, effect zones, bombs and
 * beam emitters.
 */
using System;
using UnityEngine;

[Serializable]
public class BossParameters
{
    public RandomFloatRange mechanicFrequency;
    public LevelBossMechanic[] mechanicMinLevels;
    public RandomAudioClipCollection aggroSounds;
    public RandomAudioClipCollection deathSounds;

    public FoodRift foodRift;
    public float foodRiftSpawnFrequency;
    
    public RandomLevelIntRange effectZoneSpawnCount;
    public float effectZoneSpawnFrequency;

    public RandomLevelIntRange bombSpawnCount;
    public float bombSpawnDelay;
    public LevelBombSize[] bombSizeMinLevels;

    public RandomLevelIntRange beamEmitterSpawnCount;
    public float beamEmitterSpawnDelay;
}
