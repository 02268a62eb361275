/*
 * Assembles the Arena zone: a root carrying the Arena settings and an EnemySummoners child, the
 * shared grid generator and enemy spawner, then a separate environment root whose two fog sprites
 * go with the three fog colors set on ArenaEnvironment.
 */
using UnityEngine;

/// <summary>
/// The Arena zone: its grid, the enemy summoners and the waves.
/// </summary>
public static class ArenaScene
{
    public static void Build()
    {
        GameObject arena = Make.Root("Arena");
        arena.Child("EnemySummoners");
        arena.Add<Arena>(a =>
        {
            a.arenaEnemySummoner = Summoner();
            // With the columns halved, the player starts mid-arena, one row above the ground row.
            a.playerStartPosition = new Vector2(WorldParts.ArenaColumns / 2, WorldParts.ArenaGroundRow + 1);
            // Two summoners, each eight columns in from one edge, both at y 6.
            a.enemySummonerPositions = new[] { new Vector2(8, 6), new Vector2(WorldParts.ArenaColumns - 8, 6) };
            a.enemyStartLevel = 1;
            a.waveLevelIncrement = 1;
            a.enemySpawnPercent = 0.5f;
            // Each wave draws 2 to 6 enemies, with the count cycling every 8 waves.
            a.enemySpawnCount = new RandomIntRange { minValue = 2, maxValue = 6 };
            a.enemyCountCycleWaves = 8;
            a.waveCooldown = new Cooldown(30);
            a.waveInfoDelay = 0.5f;
            a.waveEndDelay = 1;
            a.enemySummonerDelay = 0.2f;
            a.rewardScoreScalar = 0.5f;
        });

        WorldParts.GridGenerator();
        ZoneParts.EnemySpawner();

        GameObject environment = Make.Root("ArenaEnvironment");
        environment.At<SpriteRenderer>("BackgroundFog/FogSprite");
        environment.At<SpriteRenderer>("ForegroundFog/FogSprite");
        environment.Add<ArenaEnvironment>(e => e.fogColors = new[] { Color.red, Color.blue, Color.green });
    }

    /// <summary>
    /// A summoner: its particles glow while it summons, and each enemy appears within a unit of it.
    /// </summary>
    static ArenaEnemySummoner Summoner()
    {
        return Make.Prefab<ArenaEnemySummoner>("ArenaEnemySummoner", go =>
        {
            go.At<ParticleSystem>("Spawner/ActiveParticles");
            go.Add<ArenaEnemySummoner>(s =>
            {
                s.summonSound = Make.Clip("Summon");
                s.activateSound = Make.Clip("SummonerActivate");
                // Reuses the Dungeon's particle builder, so these particles keep its default
                // 0.3-second lifetime.
                s.summonParticles = DungeonScene.Particles("SummonParticles").gameObject;
                // Each enemy's offset is drawn between -1 and 1 on each axis, with up to 5 tries
                // to place it.
                s.positionOffsetX = new RandomFloatRange { minValue = -1, maxValue = 1 };
                s.positionOffsetY = new RandomFloatRange { minValue = -1, maxValue = 1 };
                s.maxPlacementAttempts = 5;
                s.maxSummonDelayPercent = 0.5f;
            });
        });
    }
}
