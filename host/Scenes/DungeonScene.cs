/*
 * Assembles the Dungeon zone: a root carrying the Dungeon settings and prefabs (storm, doors,
 * torch, breakables, boss gem, boss tuning), the shared grid generator and enemy spawner, then one
 * root per spawner (chests, powerups, ability-effect powerups, bombs, beam emitters, effect
 * zones). Most per-element data is built by mapping over Elements, so such arrays hold one entry
 * per Element value in declaration order. Prefab names are built by joining an element or kind to
 * a suffix, so each look gets its own name. Hazard gives every damaging object (storm, vortex,
 * bombs, beams, zones) the same kind of burn ability under its own name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Dungeon zone: a generated floor with its doors, enemies, chests, powerups, hazards, the storm and the boss.
/// </summary>
public static class DungeonScene
{
    /// <summary>
    /// Every value of Element, cached once; Void is among them, since Town names Element.Void. The
    /// powerup chooser uses ElementExtensionMethods.standardElements instead.
    /// </summary>
    static readonly Element[] Elements = (Element[])Enum.GetValues(typeof(Element));

    public static void Build()
    {
        GameObject dungeon = Make.Root("Dungeon");
        // The storm is built as a child before the Dungeon component is added, so it already
        // exists when Dungeon is attached.
        Storm(dungeon.Child("Storm"));
        dungeon.Child("Doors");
        dungeon.Child("Torches");
        dungeon.Child("Breakables");
        dungeon.Add<Dungeon>(d =>
        {
            d.seedParameters = new CellGridParameters { seed = "Dungeon" };
            d.torch = Make.Prefab("Torch", go => { go.Add<SpriteRenderer>(); go.At<Light>("PointLight"); });
            d.dungeonWoodDoor = WoodDoor();
            d.dungeonVortexDoor = VortexDoor();
            d.elementalAmuletGem = AmuletGem();
            d.ambientSounds = Ui.Sounds("DungeonAmbience");
            // Left empty, so no element has an ambient light color entry.
            d.elementAmbientLightColors = new ElementColor[0];
            // Two breakable kinds, each with debris and break sounds named after it, such as
            // CrateDebris and CrateBreak.
            d.breakables = new[] { Breakable("Crate"), Breakable("Pot") };
            d.spawnDoors = true;
            d.startAtDoor = true;
            d.spawnBoss = true;
            d.spawnStorm = true;
            d.controlGridLayout = true;
            d.stormCircleMinLevel = 1;
            d.stormVortexMinLevel = 1;
            d.doorBlockClearRadius = 1.5f;
            // Elites spawn at a chance of one half, while chests, powerups and ability-effect
            // powerups are set to the full chance of 1.
            d.eliteSpawnChance = 0.5f;
            d.chestSpawnChance = 1;
            d.powerupSpawnChance = 1;
            d.abilityEffectPowerupSpawnChance = 1;
            d.enemyDoorSpawnBuffer = 4;
            // Count(1) makes each of these four counts an enabled toggle of 1.
            d.eliteSpawnCount = Count(1);
            d.chestSpawnCount = Count(1);
            d.powerupSpawnCount = Count(1);
            d.abilityEffectPowerupSpawnCount = Count(1);
            // The 3x3, 4x4 and boss floors are open from level 1 and the 5x5 from level 10. All
            // four share the storm, enemy, torch and breakable settings that Layout sets.
            d.dungeonSpawnParameters = new[]
            {
                Layout(GridLayoutType.NormalFloor3x3, 1),
                Layout(GridLayoutType.NormalFloor4x4, 1),
                Layout(GridLayoutType.NormalFloor5x5, 10),
                Layout(GridLayoutType.BossFloor, 1),
            };
            // Boss tuning: the mechanic frequency ranges from 1 to 2, and all three mechanics open
            // at level 1. Bombs start at 1, and the level-10 entry raises the top of the range to
            // 2. Bomb size steps from Small to Medium at level 10 and to Large at 20. Effect zones
            // start at 2 and beam emitters at 1, with no level entries raising either. A food rift
            // comes at frequency 4.
            d.bossParameters = new BossParameters
            {
                mechanicFrequency = new RandomFloatRange { minValue = 1, maxValue = 2 },
                mechanicMinLevels = new[]
                {
                    new LevelBossMechanic { level = 1, bossMechanic = BossMechanic.ThrowBombs },
                    new LevelBossMechanic { level = 1, bossMechanic = BossMechanic.SpawnEffectZones },
                    new LevelBossMechanic { level = 1, bossMechanic = BossMechanic.SpawnBeamEmitters },
                },
                aggroSounds = Ui.Sounds("BossAggro"),
                deathSounds = Ui.Sounds("BossDeath"),
                foodRift = FoodRift(),
                foodRiftSpawnFrequency = 4,
                effectZoneSpawnCount = new RandomLevelIntRange { minValue = 2, maxValues = new LevelInt[0] },
                effectZoneSpawnFrequency = 0.5f,
                bombSpawnCount = new RandomLevelIntRange { minValue = 1, maxValues = new[] { new LevelInt { level = 10, value = 2 } } },
                bombSpawnDelay = 0.5f,
                bombSizeMinLevels = new[]
                {
                    new LevelBombSize { level = 1, bombSize = BombSize.Small },
                    new LevelBombSize { level = 10, bombSize = BombSize.Medium },
                    new LevelBombSize { level = 20, bombSize = BombSize.Large },
                },
                beamEmitterSpawnCount = new RandomLevelIntRange { minValue = 1, maxValues = new LevelInt[0] },
                beamEmitterSpawnDelay = 0.5f,
            };
        });

        // The shared grid and enemy-spawner parts come first, then each spawner on its own root
        // named after it. The three boss spawner builders are public and return the component they
        // add.
        WorldParts.GridGenerator();
        ZoneParts.EnemySpawner();
        ChestSpawner(Make.Root("ChestSpawner"));
        PowerupSpawner(Make.Root("PowerupSpawner"));
        AbilityEffectPowerupSpawner(Make.Root("AbilityEffectPowerupSpawner"));
        BombSpawner(Make.Root("BombSpawner"));
        BeamEmitterSpawner(Make.Root("BeamEmitterSpawner"));
        EffectZoneSpawner(Make.Root("EffectZoneSpawner"));
    }

    /// <summary>
    /// An enabled fixed count; for example Count(3) gives enabled = true and value = 3, with random
    /// left unset.
    /// </summary>
    static IntToggle Count(int value)
    {
        return new IntToggle { enabled = true, value = value };
    }

    /// <summary>
    /// Every floor gets the same settings apart from its layout and minimum level: storm size 20
    /// with spawn delay 10, a random 3 to 5 enemies, 3 torches and 2 breakables.
    /// </summary>
    static DungeonSpawnParameters Layout(GridLayoutType layout, int minLevel)
    {
        return new DungeonSpawnParameters
        {
            gridLayout = layout,
            minLevel = minLevel,
            stormSize = 20,
            stormSpawnDelay = 10,
            enemySpawnCount = new IntToggle { enabled = true, random = true, randomValueRange = new RandomIntRange { minValue = 3, maxValue = 5 } },
            torchSpawnCount = Count(3),
            breakableSpawnCount = Count(2),
        };
    }

    // ---- Shared small prefabs ----

    /// <summary>
    /// A particle effect prefab that lives lifetime seconds.
    /// </summary>
    public static ParticleSystem Particles(string name, float lifetime = 0.3f)
    {
        // ParticleSystem.main returns a module struct whose setters write through to the system,
        // so setting startLifetime on the local copy changes the prefab's particles.
        return Make.Prefab<ParticleSystem>(name, go => go.Add<ParticleSystem>(p =>
        {
            var main = p.main;
            main.startLifetime = lifetime;
        }));
    }

    /// <summary>
    /// Gives the GameObject of a particle prefab with the default 0.3 lifetime, for fields that
    /// take a GameObject rather than a ParticleSystem.
    /// </summary>
    static GameObject Effect(string name)
    {
        return Particles(name).gameObject;
    }

    /// <summary>
    /// The ability a hazard (storm, vortex, bomb, beam, effect zone) spawns: an Evil blast with no value of its own
    /// (hazards set none) that burns a tenth of the target's health over a second.
    /// </summary>
    public static Ability Hazard(string name)
    {
        // The burn's value is a share of the target's health, dealt as damage in 2 ticks.
        AbilityEffectPeriodic burn = PlayerParts.Effect<AbilityEffectPeriodic>(name + "Burn", AbilityEffectType.Periodic, 0.1f, 1, e =>
        {
            e.valueModifier = AbilityEffectValueModifier.TargetHealthPercent;
            e.valueType = AbilityValueType.Damage;
            e.ticks = 2;
        });
        // An area-of-effect ability that wraps the burn in a blast object named after it:
        // Hazard("StormStrike") makes a StormStrikeBurn effect and a StormStrikeBlast area.
        return PlayerParts.Ability(name, AbilityType.AreaOfEffect, PlayerParts.AreaObject(name + "Blast"), 0, 0,
            a => a.effects = new List<AbilityEffectObject> { new AbilityEffectObject(burn) });
    }

    static ElementColorParticleSystem[] ElementVisuals(string name)
    {
        // One entry per Element, named by the element and then the suffix; Fire with
        // "VortexParticles" gives FireVortexParticles, white and with a one-second particle
        // lifetime.
        return Array.ConvertAll(Elements, e => new ElementColorParticleSystem { element = e, color = Color.white, particleSystem = Particles(e + name, 1) });
    }

    // ---- Doors ----

    static T Door<T>(string name, Action<GameObject> parts) where T : Door
    {
        // The shared door shape: the Interactable layer, a sprite, the caller's extra parts, a 1
        // by 2 trigger, an animator and the door component. parts runs before T is added, so
        // whatever it builds is in place when the door component is attached.
        return Make.Prefab<T>(name, go =>
        {
            go.layer = (int)GameLayer.Interactable;
            go.At<SpriteRenderer>("Sprite");
            parts(go);
            go.Add<BoxCollider2D>(c => { c.isTrigger = true; c.size = new Vector2(1, 2); });
            go.Add<Animator>();
            go.Add<T>(d =>
            {
                // Both dungeon doors use a 0.25 position tolerance and a move timeout of 1. Town's
                // doors use 0.2 and 3 through TownScene.Interaction.
                d.playerPositionTolerance = 0.25f;
                d.playerMoveTimeout = 1;
            });
        });
    }

    static DungeonWoodDoor WoodDoor()
    {
        // The wooden door needs no extra parts, so its callback is empty.
        return Door<DungeonWoodDoor>("DungeonWoodDoor", go => { });
    }

    /// <summary>
    /// The vortex door of the first and boss floors: one vortex particle system per element.
    /// </summary>
    static DungeonVortexDoor VortexDoor()
    {
        // Builds one vortex particle system per Element under Vortex, then the rotating vortex
        // component over them. The pop effects and sounds are set on the returned door once the
        // prefab is built.
        DungeonVortexDoor door = Door<DungeonVortexDoor>("DungeonVortexDoor", go =>
        {
            GameObject vortex = go.Child("Vortex");
            foreach (Element e in Elements)
                vortex.At<ParticleSystem>(e + "Particles", p => { var main = p.main; main.startLifetime = 0.3f; });
            vortex.Add<ElementalVortexParticleSystem>(v => v.rotation = 90);
        });
        // One pop effect per element; Fire's is named FireVortexPop.
        door.effects = Array.ConvertAll(Elements, e => new ElementGameObject(e, Effect(e + "VortexPop")));
        door.openSound = Make.Clip("VortexOpen");
        door.closeSound = Make.Clip("VortexClose");
        door.enterSound = Make.Clip("VortexEnter");
        door.openPopSound = Make.Clip("VortexOpenPop");
        door.closePopSound = Make.Clip("VortexClosePop");
        return door;
    }

    /// <summary>
    /// The gem the boss drops: a collectable with a look per element.
    /// </summary>
    public static ElementalAmuletGemCollectable AmuletGem()
    {
        // The gem moves under physics: a Rigidbody2D with a 0.4 circle collider and a start
        // velocity between (-50, 200) and (50, 300). So it always starts upward, drifting at most
        // 50 to either side.
        return Make.Prefab<ElementalAmuletGemCollectable>("GemCollectable", go =>
        {
            go.At<SpriteRenderer>("Sprite");
            go.Child("Particles");
            go.At<Light>("Light");
            go.Add<Rigidbody2D>();
            go.Add<CircleCollider2D>(c => c.radius = 0.4f);
            go.Add<ElementalAmuletGemCollectable>(g =>
            {
                g.collectSound = Make.Clip("GemCollect");
                g.startVelocity = new RandomVector2Range { minValue = new Vector2(-50, 200), maxValue = new Vector2(50, 300) };
                // One look per Element. For Fire that is the sprite FireGem, the one-second
                // particles FireGemParticles and the collect effect FireGemCollect.
                g.parameters = Array.ConvertAll(Elements, e => new ElementalAmuletObjectParameters
                {
                    element = e,
                    color = Color.white,
                    sprite = Make.Sprite(e + "Gem"),
                    particles = Particles(e + "GemParticles", 1),
                    collectEffect = Effect(e + "GemCollect"),
                });
            });
        });
    }

    static Breakable Breakable(string name)
    {
        return Make.Prefab<Breakable>(name, go =>
        {
            // The tag is the enum's name as a string, and Unity accepts only tags defined in the
            // project's tag list.
            go.tag = GameTag.Breakable.ToString();
            go.Add<SpriteRenderer>();
            go.Add<BoxCollider2D>();
            go.Add<Rigidbody2D>();
            go.Add<Breakable>(b =>
            {
                // Item spawn chance is one half, and debris is pushed with a force between 50 and
                // 100.
                b.itemSpawnChance = 0.5f;
                b.invincibleDuration = 0.5f;
                b.maxCollisionForce = 5;
                b.destroyDelay = 0.5f;
                b.debrisForce = new RandomFloatRange { minValue = 50, maxValue = 100 };
                b.debris = ZoneParts.Debris(name + "Debris");
                b.breakSound = Ui.Sounds(name + "Break");
            });
        });
    }

    // ---- Storm ----

    /// <summary>
    /// The storm: the fog over the floor, the safe circle that shrinks, and the vortex that chases the player.
    /// </summary>
    static void Storm(GameObject storm)
    {
        // The fog blocks are expanded by 2 with simplification 1 and move at a speed between 0.5
        // and 1.
        GameObject fog = storm.Child("Fog");
        fog.Child("Blocks");
        fog.Add<GridFog>(f =>
        {
            f.expand = 2;
            f.simplification = 1;
            f.speed = new RandomFloatRange { minValue = 0.5f, maxValue = 1 };
            f.fogBlock = Make.Prefab<GridBackgroundBlock>("StormFogBlock", b => { b.Add<SpriteRenderer>(); b.Add<GridBackgroundBlock>(); });
        });
        // The safe circle is a trigger only characters touch.
        GameObject circle = storm.Child("StormCircle");
        circle.layer = (int)GameLayer.CharacterOnly;
        // A radius of 0.5 gives a circle one unit across.
        circle.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });
        circle.Add<StormCircle>();
        GameObject vortex = storm.Child("StormVortex");
        vortex.At<Light>("PointLight");
        // Zero gravity keeps the vortex from falling under physics.
        vortex.Add<Rigidbody2D>(r => r.gravityScale = 0);
        vortex.Add<StormVortex>(v =>
        {
            // Speed is 200 and max speed is 1. The max speed is raised by 0.5 at most 4 times, on
            // a cooldown of 10. The vortex strikes with its own VortexStrike hazard on a tick
            // cooldown of 1.
            v.speed = 200;
            v.maxSpeed = 1;
            v.speedIncrease = 0.5f;
            v.maxSpeedIncreases = 4;
            v.speedIncreaseFrequency = new Cooldown(10);
            v.tickCooldown = new Cooldown(1);
            v.ability = Hazard("VortexStrike");
            v.elementVisuals = new StormElementVisual { elementVisuals = ElementVisuals("VortexParticles") };
        });
        storm.Add<Storm>(s =>
        {
            // The storm closes at rate 0.5, and its tick scales by 2 once closed. Like the vortex,
            // it carries its own hazard and per-element visuals.
            s.closeRate = 0.5f;
            s.closedTickScalar = 2;
            s.tickCooldown = new Cooldown(1);
            s.ability = Hazard("StormStrike");
            s.elementVisuals = new StormElementVisual { elementVisuals = ElementVisuals("StormParticles") };
            s.spawnSound = Make.Clip("StormSpawn");
        });
    }

    // ---- Spawners ----

    static void ChestSpawner(GameObject go)
    {
        // Every Rarity value; both the chest prefabs and the chooser entries come from this one
        // array, so they line up one to one.
        Rarity[] rarities = (Rarity[])Enum.GetValues(typeof(Rarity));
        go.Add<ChestSpawner>(s =>
        {
            s.seed = "Chests";
            // Chest is passed as a method group, so each rarity R becomes a prefab named R +
            // "Chest".
            s.chestObjects = Array.ConvertAll(rarities, Chest);
            // Every rarity gets chance 1, so all weights are equal.
            s.rarityChooser = new RarityProbabilityChooser
            {
                probabilities = new List<RarityProbability>(Array.ConvertAll(rarities, r => new RarityProbability { type = r, chance = 1 })),
            };
        });
    }

    static Chest Chest(Rarity rarity)
    {
        // Every chest is level 1 and spawns loot with spawn offset 0.5. Its opened look is a
        // separate sprite prefab named R + "OpenedChest".
        return Make.Prefab<Chest>(rarity + "Chest", go =>
        {
            go.Add<SpriteRenderer>();
            go.Add<BoxCollider2D>();
            go.Add<Rigidbody2D>();
            go.Add<Chest>(c =>
            {
                c.level = 1;
                c.rarity = rarity;
                c.spawnLoot = true;
                c.spawnOffset = 0.5f;
                c.openSound = Make.Clip("ChestOpen");
                c.openedChest = Make.Prefab(rarity + "OpenedChest", o => o.Add<SpriteRenderer>());
            });
        });
    }

    static void PowerupSpawner(GameObject go)
    {
        // The powerup array covers every Element, but the chooser offers only the standard
        // elements, each at weight 1.
        go.Add<PowerupSpawner>(s =>
        {
            s.seed = "Powerups";
            // Each powerup carries a beneficial DamageDealt effect built with 1.25 and 10 and
            // named after its element: for Fire, FirePowerup with the effect FirePower.
            s.powerups = Array.ConvertAll(Elements, e => PlayerParts.Powerup(e + "Powerup", e,
                PlayerParts.Effect<AbilityEffect>(e + "Power", AbilityEffectType.DamageDealt, 1.25f, 10, x => x.abilityBehavior = AbilityBehavior.Beneficial)));
            s.elementChooser = new ElementProbabilityChooser
            {
                probabilities = new List<ElementProbability>(Array.ConvertAll(ElementExtensionMethods.standardElements, e => new ElementProbability { type = e, chance = 1 })),
            };
        });
    }

    static void AbilityEffectPowerupSpawner(GameObject go)
    {
        go.Add<AbilityEffectPowerupSpawner>(s =>
        {
            s.seed = "AbilityEffectPowerups";
            // One shared powerup prefab; the effects it can carry come from
            // PlayerParts.PowerupEffects.
            s.powerup = PlayerParts.Powerup("AbilityEffectPowerup");
            s.abilityEffects = PlayerParts.PowerupEffects();
        });
    }

    /// <summary>
    /// The spawner of the boss's bombs, one bomb prefab per size.
    /// </summary>
    public static BombSpawner BombSpawner(GameObject go)
    {
        // Returns the added component. Bombs appear 1 unit above the spawner after a 0.2 delay and
        // are pushed with a force from (-200, 200) to (200, 400).
        return go.Add<BombSpawner>(s =>
        {
            s.seed = "Bombs";
            s.spawnDelay = 0.2f;
            s.spawnOffset = new Vector2(0, 1);
            s.spawnForce = new RandomVector2Range { minValue = new Vector2(-200, 200), maxValue = new Vector2(200, 400) };
            // One descriptor per size, with counts 1, 2 and 3, for the sizes the boss unlocks at
            // levels 1, 10 and 20.
            s.bombs = new[]
            {
                new BombDescriptor { size = BombSize.Small, count = 1, bombObject = Bomb("SmallBomb") },
                new BombDescriptor { size = BombSize.Medium, count = 2, bombObject = Bomb("MediumBomb") },
                new BombDescriptor { size = BombSize.Large, count = 3, bombObject = Bomb("LargeBomb") },
            };
            s.spawnSounds = Ui.Sounds("BombSpawn");
        });
    }

    static Bomb Bomb(string name)
    {
        return Make.Prefab<Bomb>(name, go =>
        {
            // The fuse's End marker at (0, 0.5) sits above its Start at (0, 0.2).
            GameObject fuse = go.Child("Bomb/Fuse");
            fuse.Child("End").At(0, 0.5f);
            fuse.Child("Start").At(0, 0.2f);
            fuse.Child("Mask");
            fuse.Child("FuseSparks");
            fuse.At<ParticleSystem>("FuseFinishSparks");
            go.At<SpriteRenderer>("Bomb/Sprite");
            go.At<ParticleSystem>("Smoke");
            go.Add<CircleCollider2D>(c => c.radius = 0.4f);
            go.Add<Rigidbody2D>();
            go.Add<Bomb>(b =>
            {
                // The fuse runs on a cooldown of 2. Each bomb has its own hazard and debris named
                // after it: the small bomb gets SmallBombBlast and SmallBombDebris.
                b.duration = new Cooldown(2);
                b.ability = Hazard(name + "Blast");
                b.fuseSound = Make.Clip("Fuse");
                b.destroySound = Make.Clip("BombBlast");
                b.destroyDebris = Effect(name + "Debris");
                b.destroyDelay = 0.5f;
            });
        });
    }

    /// <summary>
    /// The spawner of the boss's beam turrets: one rotating descriptor per element.
    /// </summary>
    public static BeamEmitterSpawner BeamEmitterSpawner(GameObject go)
    {
        // The turrets are Evil-faction, with at least 2 beams and rotation speed 1, and no level
        // entries raising either. They pulse on for 2 and off for 1 from level 1.
        return go.Add<BeamEmitterSpawner>(s =>
        {
            s.seed = "BeamEmitters";
            s.faction = Faction.Evil;
            s.beamEmitter = BeamEmitter();
            s.beamCount = new RandomLevelIntRange { minValue = 2, maxValues = new LevelInt[0] };
            s.rotationSpeed = new RandomLevelFloatRange { minValue = 1, maxValues = new LevelFloat[0] };
            s.pulseDurations = new[]
            {
                new BeamEmitterPulseDurationLevel { level = 1, pulseDuration = new BeamEmitterPulseDuration { onDuration = 2, offDuration = 1 } },
            };
            // One rotating descriptor per Element, with white colors, its own sprites, particles
            // and a collision point whose burn ticks on a 0.5 cooldown. For Fire this gives
            // FireBeamInside, FireBeamHit and the hazard FireBeamBurn.
            s.descriptors = Array.ConvertAll(Elements, e => new BeamEmitterDescriptor
            {
                element = e,
                behavior = BeamEmitterBehavior.Rotate,
                insideSprite = Make.Sprite(e + "BeamInside"),
                outsideSprite = Make.Sprite(e + "BeamOutside"),
                turretSprite = Make.Sprite(e + "BeamTurret"),
                lightColor = Color.white,
                beamColor = Color.white,
                hitParticles = Effect(e + "BeamHit"),
                beamParticles = Particles(e + "BeamParticles"),
                beamCollisionPoint = Make.Prefab<BeamCollisionPoint>(e + "BeamCollisionPoint", p =>
                {
                    p.At<ParticleSystem>("Particles");
                    p.Add<BeamCollisionPoint>(c => { c.ability = Hazard(e + "BeamBurn"); c.tickFrequency = new Cooldown(0.5f); });
                }),
            });
        });
    }

    static BeamEmitter BeamEmitter()
    {
        // The beam prefab is built first so the emitter can refer to it. It reaches up to 10 and
        // draws a 0.5-wide visual.
        Beam beam = Make.Prefab<Beam>("Beam", go => go.Add<Beam>(b =>
        {
            b.maxDistance = 10;
            b.beamSound = Make.Clip("Beam");
            b.beamVisual = Make.Prefab<BeamVisual>("BeamVisual", v =>
            {
                v.At<SpriteRenderer>("Turret");
                v.At<SpriteRenderer>("Sprite");
                v.Add<Animator>();
                v.Add<BeamVisual>(x => x.width = 0.5f);
            });
        }));
        // The emitter is an interactable trigger of radius 0.5. It lasts 8, recharges 2 after a
        // hit, oscillates on a timer of 2 and spreads its beams by 0.3.
        return Make.Prefab<BeamEmitter>("BeamEmitter", go =>
        {
            go.At<SpriteRenderer>("Sprite/Outside");
            go.At<SpriteRenderer>("Sprite/Inside");
            go.Child("Sprite/GemCoverMask");
            go.At<Light>("Light");
            go.Child("Beams");
            go.layer = (int)GameLayer.Interactable;
            go.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });
            go.Add<Animator>();
            go.Add<BeamEmitter>(b =>
            {
                b.beam = beam;
                b.duration = new Cooldown(8);
                b.hitRecharge = new Cooldown(2);
                b.oscillateTimer = new Cooldown(2);
                b.beamSpread = 0.3f;
                b.spawnSound = Make.Clip("BeamEmitterSpawn");
                b.hitSound = Make.Clip("BeamEmitterHit");
                b.destroySound = Make.Clip("BeamEmitterDestroy");
            });
        });
    }

    /// <summary>
    /// The spawner of the boss's effect zones: one zone look and ability per element.
    /// </summary>
    public static EffectZoneSpawner EffectZoneSpawner(GameObject go)
    {
        // All zones share the one EffectZone prefab. Each Element gets its own sprite, an Eruption
        // hazard such as FireEruption, and idle, charge, release and trigger particles.
        return go.Add<EffectZoneSpawner>(s =>
        {
            s.seed = "EffectZones";
            s.effectZone = EffectZone();
            s.elementEffectZones = Array.ConvertAll(Elements, e => new ElementEffectZone
            {
                element = e,
                sprite = Make.Sprite(e + "EffectZone"),
                ability = Hazard(e + "Eruption"),
                lightColor = Color.white,
                particles = new EffectZoneParticles
                {
                    idle = Particles(e + "ZoneIdle", 1),
                    charge = Effect(e + "ZoneCharge"),
                    release = Effect(e + "ZoneRelease"),
                    trigger = Effect(e + "ZoneTrigger"),
                },
            });
        });
    }

    static EffectZone EffectZone()
    {
        // A 2 by 1 trigger on the CharacterOnly layer, as the storm circle is. It lasts 3, charges
        // for 1 and triggers again on a cooldown of 1.
        return Make.Prefab<EffectZone>("EffectZone", go =>
        {
            go.layer = (int)GameLayer.CharacterOnly;
            go.At<SpriteRenderer>("Sprite");
            go.At<Light>("PointLight");
            go.Child("ChargeRelease");
            go.Add<BoxCollider2D>(c => { c.isTrigger = true; c.size = new Vector2(2, 1); });
            go.Add<Animator>();
            go.Add<EffectZone>(z =>
            {
                z.faction = Faction.Evil;
                z.duration = new Cooldown(3);
                z.chargeDuration = 1;
                z.triggerCooldown = new Cooldown(1);
                z.spawnSound = Make.Clip("ZoneSpawn");
                z.openSound = Make.Clip("ZoneOpen");
                z.triggerSound = Make.Clip("ZoneTrigger");
                z.closeSound = Make.Clip("ZoneClose");
            });
        });
    }

    /// <summary>
    /// The food rift of the boss floor: three hits break it, or it closes after five seconds.
    /// </summary>
    public static FoodRift FoodRift()
    {
        return Make.Prefab<FoodRift>("FoodRift", go =>
        {
            go.layer = (int)GameLayer.Interactable;
            go.At<SpriteRenderer>("Sprite");
            go.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });
            go.Add<Animator>();
            go.Add<FoodRift>(f =>
            {
                // Both ranges have equal ends, so every rift draws health 3 and duration 5.
                f.health = new RandomIntRange { minValue = 3, maxValue = 3 };
                f.duration = new RandomFloatRange { minValue = 5, maxValue = 5 };
                // Each hit refreshes the duration by 0.5 and plays the FoodRiftHit effect.
                f.hitDurationRefresh = 0.5f;
                f.hitParticles = Effect("FoodRiftHit");
                f.destroyDebris = Effect("FoodRiftBreak");
                f.spawnSound = Make.Clip("FoodRiftSpawn");
                f.hitSound = Make.Clip("FoodRiftHit");
                f.breakSound = Make.Clip("FoodRiftBreak");
                f.closeSound = Make.Clip("FoodRiftClose");
            });
        });
    }
}
