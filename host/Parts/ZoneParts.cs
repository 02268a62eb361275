using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts of the game scene: the enemy prefabs and spawners of the zones, and the zone windows and HUD (arena results, dungeon info, tier and arena selectors).
/// Builders other parts use: <see cref="EnemySpawner"/> (an EnemySpawner with its Enemy prefab, archetype descriptors
/// and species bodies, as the Dungeon and the Arena hold it) and <see cref="Enemy"/> (the Enemy prefab alone).
/// </summary>
public static class ZoneParts
{
    public static void Build(GameObject ui)
    {
        DungeonInfo(ui.Child("ZoneInfo/DungeonInfo"));
        ArenaInfo(ui.Child("ZoneInfo/ArenaInfo"));
        ArenaResults(ui.Child("ArenaResults"));
    }

    // ---- Enemies ----

    /// <summary>
    /// An EnemySpawner on a child "EnemySpawner" of parent (a root of that name without one): the Enemy prefab, the
    /// four intro archetypes and four stat archetypes, and a body template per species.
    /// </summary>
    public static EnemySpawner EnemySpawner(GameObject parent = null)
    {
        GameObject go = parent == null ? Make.Root("EnemySpawner") : parent.Child("EnemySpawner");
        EnemyDescriptor[] descriptors =
        {
            Descriptor(EnemyArchtype.MeleeWalker, EnemyType.Walker, EnemyAttackType.Melee),
            Descriptor(EnemyArchtype.MeleeFlyer, EnemyType.Flyer, EnemyAttackType.Melee),
            Descriptor(EnemyArchtype.ProjectileWalker, EnemyType.Walker, EnemyAttackType.Projectile),
            Descriptor(EnemyArchtype.ProjectileFlyer, EnemyType.Flyer, EnemyAttackType.Projectile),
            Descriptor(EnemyArchtype.WeakTank, EnemyType.Walker, EnemyAttackType.Melee, d => { d.damageDealt = EnemyArchtypeValue.low; d.health = EnemyArchtypeValue.high; }),
            Descriptor(EnemyArchtype.SquishyStrong, EnemyType.Flyer, EnemyAttackType.Projectile, d => { d.health = EnemyArchtypeValue.low; d.damageDealt = EnemyArchtypeValue.high; }),
            Descriptor(EnemyArchtype.SlowArmored, EnemyType.Walker, EnemyAttackType.Projectile, d => { d.movementSpeed = EnemyArchtypeValue.low; d.damageRecieved = EnemyArchtypeValue.low; }),
            Descriptor(EnemyArchtype.SquishyFast, EnemyType.Flyer, EnemyAttackType.Melee, d => { d.health = EnemyArchtypeValue.low; d.movementSpeed = EnemyArchtypeValue.high; }),
        };
        return go.Add<EnemySpawner>(s =>
        {
            s.level = 1;
            s.seed = "Enemies";
            s.enemyObject = Enemy();
            s.enemyDescriptors = descriptors;
            s.enemyBodyParts = Array.ConvertAll(descriptors, d => BodyParts(d.archtype.ToEnemyName()));
        });
    }

    /// <summary>
    /// The Enemy prefab: a Character of the Evil faction with the enemy's behaviour values.
    /// </summary>
    public static Enemy Enemy()
    {
        return Make.Prefab<Enemy>("Enemy", go =>
        {
            PlayerParts.Character<Enemy>(go, Faction.Evil, e =>
            {
                e.activeBehavior = EnemyActiveBehavior.Random;
                e.idleCooldown = new RandomCooldown(new RandomFloatRange { minValue = 1, maxValue = 3 });
                e.aggroRange = 8;
                e.meleeRange = 1;
                e.projectileRange = 6;
                e.pathCooldown = new Cooldown(0.5f);
                e.pathTolerance = 0.3f;
                e.lowValueScalar = 0.5f;
                e.highValueScalar = 1.5f;
                e.eliteScalar = 2;
                e.bossScalar = 5;
                e.experiencePerLevel = 2;
                e.itemSpawnChance = 0.25f;
            });
            go.GetComponent<Rigidbody2D>().drag = 1;
        });
    }

    static EnemyDescriptor Descriptor(EnemyArchtype archtype, EnemyType movement, EnemyAttackType attack, Action<EnemyDescriptor> set = null)
    {
        EnemyDescriptor descriptor = new EnemyDescriptor
        {
            archtype = archtype,
            health = EnemyArchtypeValue.average,
            damageDealt = EnemyArchtypeValue.average,
            damageRecieved = EnemyArchtypeValue.average,
            abilitySpeed = EnemyArchtypeValue.average,
            movementSpeed = EnemyArchtypeValue.average,
            movementType = movement,
            abilityType = attack,
            abilities = new Ability[0],
        };
        set?.Invoke(descriptor);
        return descriptor;
    }

    /// <summary>
    /// A species body template: one sprite per BodyPart, the hit debris and the death debris.
    /// </summary>
    static CharacterBodyParts BodyParts(EnemyName species)
    {
        return Make.Prefab<CharacterBodyParts>(species.ToString(), go =>
        {
            foreach (BodyPart part in Enum.GetValues(typeof(BodyPart)))
                go.At<SpriteRenderer>(part.ToString(), r => r.sprite = Make.Sprite(species + "" + part));
            go.Add<CharacterBodyParts>(b =>
            {
                b.onHitDebris = Make.Prefab("HitDebris", d => d.Add<ParticleSystem>());
                b.deathDebris = Debris(species + "Debris");
            });
        });
    }

    /// <summary>
    /// Debris that flies apart for a second: one piece with a sprite and a box.
    /// </summary>
    public static DebrisSpawner Debris(string name)
    {
        return Make.Prefab<DebrisSpawner>(name, go =>
        {
            GameObject piece = go.Child("Piece");
            piece.Add<SpriteRenderer>(r => r.sprite = Make.Sprite(name));
            piece.Add<BoxCollider2D>();
            piece.Add<Rigidbody2D>();
            go.Add<DebrisSpawner>(d => { d.debrisDuration = 1; d.debrisMass = 0.25f; d.debrisForce = new Vector2(0, 100); });
        });
    }

    // ---- Dungeon HUD ----

    /// <summary>
    /// The tier header: element icon, tier and level texts, and the floor indicators (standard and boss).
    /// </summary>
    static void DungeonInfo(GameObject go)
    {
        go.Image("TextPanel/LeftPanel/ElementIcon");
        go.ShadowText("TextPanel/LeftPanel/TierText");
        go.ShadowText("TextPanel/RightPanel/LevelText");
        go.Child("FloorStatusIndicatorPanel");
        go.Add<DungeonTierInfo>(d =>
        {
            d.maxDisplayedStatusIndicators = 12;
            d.statusIndicatorObjects = new[] { FloorIndicator(DungeonFloorType.Standard), FloorIndicator(DungeonFloorType.Boss) };
            d.elementIcons = Array.ConvertAll((Element[])Enum.GetValues(typeof(Element)),
                e => new ElementSprite { element = e, sprite = Make.Sprite(e + "Icon") });
        });
    }

    static DungeonFloorStatusIndicator FloorIndicator(DungeonFloorType type)
    {
        return Make.UiPrefab(type + "FloorIndicator", go =>
        {
            go.Add<Image>();
            go.Add<DungeonFloorStatusIndicator>(i =>
            {
                i.floorType = type;
                i.statusSprites = Array.ConvertAll((DungeonFloorStatus[])Enum.GetValues(typeof(DungeonFloorStatus)),
                    s => new DungeonFloorStatusSprite { status = s, sprite = Make.Sprite(type + "" + s) });
            });
        }).GetComponent<DungeonFloorStatusIndicator>();
    }

    // ---- Arena HUD and results ----

    /// <summary>
    /// The arena counters: wave, best wave, wave time and total time.
    /// </summary>
    static void ArenaInfo(GameObject go)
    {
        foreach (string panel in new[] { "Wave", "BestWave", "Time", "TotalTime" })
        {
            GameObject info = go.Child("Window/Panel/" + panel + "InfoPanel");
            info.ShadowText("RightPanel/ValueText");
            info.At<Text>("RightPanel/ValueText/AnimatedValueText");
            info.Add<Animator>();
            info.Add<ArenaInfoPanel>(p =>
            {
                p.popBelow = panel.EndsWith("Time") ? 5 : 0;
                p.popSound = Make.Clip(panel + "Pop");
                p.setSound = Make.Clip(panel + "Set");
                p.changeAnimationName = "Change";
            });
        }
        go.Add<ArenaInfo>();
    }

    /// <summary>
    /// The results window after an arena run: this run's entries, the bests, the reward and the retry and leave
    /// buttons.
    /// </summary>
    static void ArenaResults(GameObject go)
    {
        GameObject panel = go.Child("Window/Panel");
        foreach (string entry in new[] { "WavesCleared", "TimeAccumulated", "Score" })
            ResultsEntry(panel.Child("CurrentResultsPanel/RightPanel/" + entry + "TextPanel"));
        foreach (string entry in new[] { "MostWaves", "BestTime", "HighScore" })
            ResultsEntry(panel.Child("BestResultsPanel/RightPanel/" + entry + "TextPanel"));
        GameObject coins = panel.Child("RewardPanel/RewardCoins");
        coins.ShadowText("ValueText");
        coins.Add<Animator>();
        coins.Add<PriceCoinDisplay>(c => { c.percentChange = 0.1f; c.canAffordColor = Color.white; c.cannotAffordColor = Color.white; });
        panel.Button("ButtonPanel/RetryButton");
        panel.Button("ButtonPanel/LeaveButton");
        go.Add<Animator>();
        go.Add<ArenaResults>(r => r.resultsDelay = 0.1f);
    }

    static void ResultsEntry(GameObject go)
    {
        go.ShadowText("ValueText");
        go.ShadowText("AlertText");
        go.Child("AlertText").Inactive();
        go.Add<Animator>();
        go.Add<ArenaResultsEntry>(e => { e.percentChange = 0.2f; e.waitTime = 0.02f; });
    }
}
