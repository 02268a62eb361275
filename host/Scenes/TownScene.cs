/*
 * Assembles the Town zone: a root holding the grid, the tutorial, the stations, the arena, boss
 * and amulet objects and the wisp. The Town component is added last and given its sign and portal
 * door prefabs and its positions. Placement is derived from Floor and the public positions, so
 * changing one means checking the positions built from it. BuildWindows is separate: GameScene
 * calls it to put the tier and arena selectors on the game scene's canvas. Interaction gives every
 * town door and the gate the same tolerance and timeout.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Town zone: its grid, the stations, the portal doors, the amulet, the signs and the tutorial.
/// </summary>
public static class TownScene
{
    /// <summary>
    /// Every Element value, for the arrays that cover all elements. Door, dislodged-gem and
    /// firework data use standardElements instead.
    /// </summary>
    static readonly Element[] allElements = (Element[])Enum.GetValues(typeof(Element));

    /// <summary>
    /// The height of what stands on the Town's floor (its top is y 3.5, see WorldParts); the open columns are x 1..58:
    /// the tutorial in the west, then the amulet, the portal doors, the boss door and the arena door.
    /// </summary>
    public const float Floor = 4f;

    /// <summary>
    /// The tutorial start is (2, 4), at the west end of the open columns. The amulet floats 4 above
    /// the floor at (29, 8), and the boss and arena doors stand on the floor at x 50 and 55.
    /// </summary>
    public static readonly Vector2 TutorialStartPosition = new Vector2(2f, Floor);
    public static readonly Vector2 AmuletPosition = new Vector2(29f, Floor + 4f);
    public static readonly Vector2 BossDoorPosition = new Vector2(50f, Floor);
    public static readonly Vector2 ArenaDoorPosition = new Vector2(55f, Floor);

    // Void too: a player back from a Void tier is put at its door position (the boss door), not at the origin.
    static readonly (Element element, float x)[] doorPositions =
    {
        (Element.Nature, 34f), (Element.Water, 37f), (Element.Shadow, 40f), (Element.Spirit, 43f), (Element.Fire, 46f),
        (Element.Void, BossDoorPosition.x)
    };

    public static void Build()
    {
        GameObject root = Make.Root("Town");
        // The grid generator is given the Town root here, while the Arena and Dungeon call it with
        // no argument.
        WorldParts.GridGenerator(root);
        // The tutorial arrow stands at (21, 5), one unit above the floor.
        root.Child("Tutorial/Arrows").At<SpriteRenderer>("Arrow").gameObject.At(21f, Floor + 1f);
        root.Child("Tutorial/Signs");
        root.Child("Doors");
        TownWindows.Stations(root);
        // The arena door, boss door and amulet are placed from the same constants the Town's own
        // fields use, so the two agree.
        ArenaDoor(root.Child("ArenaDoor").At(ArenaDoorPosition.x, ArenaDoorPosition.y));
        BossDoor(root.Child("BossVortexDoor").At(BossDoorPosition.x, BossDoorPosition.y));
        Amulet(root.Child("ElementalAmulet").At(AmuletPosition.x, AmuletPosition.y));
        // The wisp wakes before the waypoint manager, which sends it to the first waypoint in Awake; the Town wakes
        // last, after everything it finds.
        Wisp(root.Child("Wisp").At(AmuletPosition.x - 2f, AmuletPosition.y));
        Tutorial(root.Child("Tutorial"));
        root.Add<Town>(t =>
        {
            t.generateSigns = true;
            t.generateDoors = true;
            // A bare trigger with a Sign component; its messages come from signPositions below.
            t.sign = Make.Prefab<Sign>("Sign", s => { s.Add<BoxCollider2D>(c => c.isTrigger = true); s.Add<Sign>(); });
            t.dungeonDoor = PortalDoor();
            t.interactableSpawnParticles = Particles("InteractableSpawnParticles").gameObject;
            t.interactableSpawnSound = Make.Clip("InteractableSpawn");
            // The wisp's intro path starts 6 above the amulet at (29, 14) and ends 2 right of and
            // 2 above the tutorial start, at (4, 6).
            t.wispInteractableOffset = 1.5f;
            t.wispIntroStartPosition = AmuletPosition + new Vector2(0f, 6f);
            t.wispIntroEndPosition = TutorialStartPosition + new Vector2(2f, 2f);
            t.tutorialStartPosition = TutorialStartPosition;
            t.signPositions = new[]
            {
                new SignPosition { position = new Vector2(25f, Floor), message = "The Elemental Amulet" },
                new SignPosition { position = new Vector2(53f, Floor), message = "Arena: survive the waves" }
            };
            // Each entry becomes an ElementPosition on the floor, such as Water at (37, 4). The
            // five standard doors stand 3 apart from x 34 to 46, and Void shares the boss door's
            // (50, 4).
            t.dungeonDoorPositions = doorPositions.Select(d => new ElementPosition { element = d.element, position = new Vector2(d.x, Floor) }).ToArray();
        });
    }

    /// <summary>
    /// The windows the town's doors open, which live in the game scene: the dungeon tier selector and the arena
    /// selector.
    /// </summary>
    public static void BuildWindows(GameObject ui)
    {
        // The tier selector has one icon per Element, a tier button prefab and a delay of 0.1.
        GameObject tiers = ui.Child("DungeonTierSelector");
        tiers.WindowFrame();
        tiers.Image("Window/Panel/TopPanel/LeftPanel/IconImage");
        tiers.Child("Window/Panel/TierButtons");
        tiers.Add<Animator>();
        tiers.Add<DungeonTierSelector>(s =>
        {
            s.delay = 0.1f;
            s.elementIcons = allElements.Select(e => new ElementSprite { element = e, sprite = Make.Sprite(e + "Icon") }).ToArray();
            s.dungeonTierButton = Make.UiPrefab("DungeonTierButton", b =>
            {
                b.Image("TierIcon");
                b.ShadowText("LevelText");
                b.Child("LockOverlay");
                b.Add<Image>();
                b.Add<Button>();
                b.Add<DungeonTierButton>(t =>
                {
                    // One entry per Tier value, with sprites named from the tier: a tier T gets T
                    // + "Available" and T + "Complete".
                    t.tierSprites = ((Tier[])Enum.GetValues(typeof(Tier))).Select(tier => new TierSprite
                    {
                        tier = tier, availableSprite = Make.Sprite(tier + "Available"), completeSprite = Make.Sprite(tier + "Complete")
                    }).ToArray();
                    // Buttons are white by default and yellow once complete.
                    t.defaultColor = Color.white;
                    t.completeColor = Color.yellow;
                });
            }).GetComponent<DungeonTierButton>();
        });

        GameObject arena = ui.Child("ArenaSelector");
        arena.WindowFrame();
        // Three value texts, with paths built from the names, such as
        // Window/Panel/InfoPanel/RightPanel/BestTimeValueText.
        foreach (string text in new[] { "WavesCleared", "BestTime", "HighScore" })
            arena.ShadowText("Window/Panel/InfoPanel/RightPanel/" + text + "ValueText");
        arena.Button("Window/Panel/EnterButton");
        arena.Add<Animator>();
        arena.Add<ArenaSelector>();
    }

    static ParticleSystem Particles(string name, float lifetime = 0.1f)
    {
        // Town's particle prefabs default to a 0.1-second lifetime, shorter than the Dungeon
        // builder's 0.3.
        return Make.Prefab<ParticleSystem>(name, go => go.Add<ParticleSystem>(p => SetLifetime(p, lifetime)));
    }

    static void SetLifetime(ParticleSystem particles, float lifetime)
    {
        // MainModule is a struct whose setters forward to the particle system, so setting it
        // through this local changes the system.
        ParticleSystem.MainModule main = particles.main;
        main.startLifetime = lifetime;
    }

    /// <summary>
    /// The door of one standard element, locked until its key is used (Town instantiates one per element).
    /// </summary>
    static DungeonPortalDoor PortalDoor()
    {
        // One prefab serves every standard element through elementParameters. Each element E gets
        // the key sprite E + "Key", the symbol E + "Symbol" and four particle prefabs such as E +
        // "PortalParticles".
        return Make.Prefab<DungeonPortalDoor>("DungeonPortalDoor", door =>
        {
            door.At<ParticleSystem>("ActiveParticles");
            door.At<SpriteRenderer>("Frame/RightPanel/Lock/Key");
            door.Child("Frame/ElementSymbol");
            door.Child("Frame/Particles");
            door.Add<BoxCollider2D>(c => c.isTrigger = true);
            door.Add<Animator>();
            door.Add<DungeonPortalDoor>(d =>
            {
                d.locked = true;
                Interaction(d);
                d.enterSounds = Ui.Sounds("PortalEnter");
                d.elementParameters = ElementExtensionMethods.standardElements.Select(e => new DungeonPortalDoorParameters
                {
                    element = e,
                    keySprite = Make.Sprite(e + "Key"),
                    elementSymbol = Make.Prefab(e + "Symbol", s => s.Add<SpriteRenderer>()),
                    portalParticles = Particles(e + "PortalParticles"),
                    insertKeyParticles = Particles(e + "InsertKeyParticles"),
                    openParticles = Particles(e + "OpenParticles"),
                    enterParticles = Particles(e + "EnterParticles")
                }).ToArray();
            });
        });
    }

    /// <summary>
    /// Shared by the portal, boss and arena doors and the tutorial gate: a 0.2 position tolerance
    /// and a move timeout of 3, where the Dungeon's doors use 0.25 and 1.
    /// </summary>
    static void Interaction(Interactable interactable)
    {
        interactable.playerPositionTolerance = 0.2f;
        interactable.playerMoveTimeout = 3f;
    }

    static void BossDoor(GameObject door)
    {
        // The vortex particles are made under Vortex first; then that object gets a
        // VortexParticleSystem with rotation 90.
        door.Child("Vortex").At<ParticleSystem>("Particles", p => SetLifetime(p, 0.1f));
        door.At<VortexParticleSystem>("Vortex", v => v.rotation = 90f);
        door.Add<BoxCollider2D>(c => c.isTrigger = true);
        door.Add<Animator>();
        door.Add<BossVortexDoor>(d =>
        {
            Interaction(d);
            // The boss door has a single Void pop effect, where the Dungeon's vortex door has one
            // per element.
            d.effects = new[] { new ElementGameObject(Element.Void, Particles("VortexPop").gameObject) };
            d.openSound = Make.Clip("VortexOpen");
            d.closeSound = Make.Clip("VortexClose");
            d.enterSound = Make.Clip("VortexEnter");
            d.openPopSound = Make.Clip("VortexOpenPop");
            d.closePopSound = Make.Clip("VortexClosePop");
        });
    }

    static void ArenaDoor(GameObject door)
    {
        door.At<ParticleSystem>("HighlightParticles");
        door.At<TextMesh>("BestWaveText");
        door.At<TextMesh>("BestWaveText/BackBestWaveText");
        door.Add<BoxCollider2D>(c => c.isTrigger = true);
        door.Add<Animator>();
        door.Add<ArenaDoor>(d =>
        {
            Interaction(d);
            d.achievementType = AchievementType.ArenaDoor;
            // A single unlock message.
            d.unlockMessages = new[] { "The arena is open!" };
        });
    }

    /// <summary>
    /// The amulet and its slots: one gem slot per element and tier, the keys, the dislodged gems of the intro and the
    /// boss particles.
    /// </summary>
    static void Amulet(GameObject amulet)
    {
        // The Keys holder sits at (0, -3.5).
        amulet.Child("Keys").At(0f, -3.5f);
        GameObject center = amulet.Child("Amulet/OpenCenter");
        center.Child("Gem");
        // Four corners with four slots each give 16 gem slots. With the center gem and the 3
        // outer-center slots that makes 20.
        foreach (string corner in new[] { "TopLeft", "TopRight", "BottomRight", "BottomLeft" })
            foreach (string slot in new[] { "Gem", "Left/Gem", "Right/Gem", "Center/Gem" })
                center.Child(corner + "/" + slot);
        foreach (string slot in new[] { "LeftGem", "RightGem", "TopGem" })
            center.Child("OuterCenter/" + slot);
        // Tiers 1 to 4 go at x -1.5, -0.5, 0.5 and 1.5, one apart and centered on 0, all at y -2.
        for (int tier = 1; tier <= 4; tier++)
            amulet.Child("Base/Gem" + tier).At(tier - 2.5f, -2f);
        // One dislodged gem per standard element, named E + "Gem" under DislodgedGems.
        foreach (Element element in ElementExtensionMethods.standardElements)
            amulet.Child("DislodgedGems/" + element + "Gem");
        amulet.At<ParticleSystem>("Particles/Boss/Smoke");
        amulet.Add<Animator>();
        amulet.Add<ElementalAmulet>(a =>
        {
            // Gems are absorbed at speed 50 once within 0.25, and pop by a vector between (-1, 1)
            // and (1, 2).
            a.gemAbsorbSpeed = 50f;
            a.gemAbsorbDistance = 0.25f;
            a.gemAbsorbPop = new RandomVector2Range { minValue = new Vector2(-1f, 1f), maxValue = new Vector2(1f, 2f) };
            // The gem and key prefabs share the floating body from AmuletObject and the
            // per-element parameters from AmuletObjectParameters. The gem also gets one
            // collectable sprite per Element.
            a.gem = Make.Prefab<ElementalAmuletGem>("ElementalAmuletGem", gem =>
            {
                AmuletObject(gem);
                gem.At<SpriteRenderer>("GemCollectable");
                gem.Add<ElementalAmuletGem>(g =>
                {
                    g.parameters = AmuletObjectParameters("Gem");
                    g.gemCollectableSprites = allElements.Select(e => new ElementSprite { element = e, sprite = Make.Sprite(e + "GemCollectable") }).ToArray();
                });
            });
            a.key = Make.Prefab<ElementalAmuletKey>("ElementalAmuletKey", key =>
            {
                AmuletObject(key);
                // Of the gem and the key, only the key is given a collider.
                key.Add<CircleCollider2D>();
                key.Add<ElementalAmuletKey>(k =>
                {
                    k.parameters = AmuletObjectParameters("Key");
                    k.collectSound = Make.Clip("KeyCollect");
                });
            });
            a.baseCrackParticles = Particles("BaseCrackParticles").gameObject;
            a.baseBreakParticles = Particles("BaseBreakParticles").gameObject;
            a.burstParticles = allElements.Select(e => new ElementGameObject(e, Particles(e + "BurstParticles").gameObject)).ToArray();
            // A firework has no gravity. It is launched with a force between (-20, 100) and (20,
            // 150), and its fuse lasts a random 0.5 to 1.
            a.firework = Make.Prefab<FireworkParticleSystem>("Firework", f =>
            {
                f.Add<Rigidbody2D>(r => r.gravityScale = 0f);
                f.Add<AudioSource>();
                f.Add<FireworkParticleSystem>(p =>
                {
                    p.launchSound = Ui.Sounds("FireworkLaunch");
                    p.explodeSound = Ui.Sounds("FireworkExplode");
                    p.startForce = new RandomVector2Range { minValue = new Vector2(-20f, 100f), maxValue = new Vector2(20f, 150f) };
                    p.fuseCooldown = new RandomCooldown(new RandomFloatRange { minValue = 0.5f, maxValue = 1f });
                    p.destroyDelay = 0.5f;
                });
            });
            // Firework trails and bursts exist for the standard elements, while burstParticles
            // above covers every Element.
            a.fireworkEffects = ElementExtensionMethods.standardElements.Select(e => new ElementFireworkEffect
            {
                element = e, trailParticles = Particles(e + "FireworkTrail"), burstParticles = Particles(e + "FireworkBurst").gameObject
            }).ToArray();
            // 1 to 2 fireworks, with spawn delays of 0.1 to 0.2.
            a.fireworkSpawnCount = new RandomIntRange { minValue = 1, maxValue = 2 };
            a.fireworkSpawnDelay = new RandomFloatRange { minValue = 0.1f, maxValue = 0.2f };
            a.sounds = new ElementalAmuletSounds { absorbGem = Make.Clip("AbsorbGem"), spawnKey = Make.Clip("SpawnKey"), baseBreak = Ui.Sounds("BaseBreak") };
        });
    }

    /// <summary>
    /// What every gem and key finds: Sprite, Particles, Light and a body that floats (no contacts to land on).
    /// </summary>
    static void AmuletObject(GameObject go)
    {
        go.At<SpriteRenderer>("Sprite");
        go.Child("Particles");
        go.At<Light>("Light");
        // Zero gravity keeps it from falling, and drag 10 damps pushes such as the absorb pop.
        go.Add<Rigidbody2D>(r => { r.gravityScale = 0f; r.drag = 10f; });
    }

    static ElementalAmuletObjectParameters[] AmuletObjectParameters(string kind)
    {
        // One entry per Element. For kind "Key" and element E this gives the sprite E + "Key", the
        // particles E + "KeyParticles" and the collect effect E + "KeyCollectEffect".
        return allElements.Select(e => new ElementalAmuletObjectParameters
        {
            element = e,
            color = Color.white,
            sprite = Make.Sprite(e + kind),
            particles = Particles(e + kind + "Particles"),
            collectEffect = Particles(e + kind + "CollectEffect").gameObject
        }).ToArray();
    }

    /// <summary>
    /// The tutorial of a new game: the intro trigger, the lever gate, the bouncer, the collectables that reveal the
    /// HUD and the wisp's waypoints, west of the town.
    /// </summary>
    static void Tutorial(GameObject tutorial)
    {
        // The intro trigger at x 23 stands the player at x 24, one unit east of it.
        Trigger(tutorial.Child("IntroductionTrigger").At(23f, Floor)).gameObject.Add<IntroductionTrigger>(t => t.playerStandPosition = new Vector2(24f, Floor));

        // The gate at x 20 is a trigger interactable that shows a broken-lever sprite.
        GameObject gate = tutorial.Child("Gate").At(20f, Floor);
        Trigger(gate);
        gate.Add<Animator>();
        gate.Add<TutorialGate>(g => { Interaction(g); g.weaponSprite = Make.Sprite("BrokenLever"); });

        // Floor - 0.5 puts the bouncer at y 3.5, the floor's top. It bounces with power 500 on a
        // cooldown of 0.5.
        Trigger(tutorial.Child("Bouncer").At(11f, Floor - 0.5f)).gameObject.Add<TutorialBouncer>(b =>
        {
            b.bouncePower = 500f;
            b.bounceSound = Make.Clip("Bounce");
            b.bounceCooldown = new Cooldown(0.5f);
        });

        // The player info collectable sits at the tutorial start, x 2.
        Collectable<TutorialCollectablePlayerInfo>(tutorial.Child("Collectables/PlayerInfo").At(TutorialStartPosition.x, Floor), "Your health and experience.");
        float x = 15f;
        // x += 1 is applied before the value is used, so the first window collectable stands at x
        // 16 and the next at 17, one per TutorialCollectableType value.
        foreach (TutorialCollectableType type in Enum.GetValues(typeof(TutorialCollectableType)))
            Collectable<TutorialCollectableWindow>(tutorial.Child("Collectables/" + type).At(x += 1f, Floor), "Your " + type + ".", c => c.type = type);

        GameObject waypoints = tutorial.Child("Waypoints");
        // The waypoints run east: Walk at x 4, Jump at 7, Dash at 13. Dash also reveals a platform
        // at (15, 6) on a cooldown of 0.5.
        Waypoint<WispWaypoint>(waypoints.Child("Walk").At(4f, Floor), WispAnimation.Walk, "Walk with the arrows.");
        Waypoint<WispWaypoint>(waypoints.Child("Jump").At(7f, Floor), WispAnimation.Jump, "Jump!");
        Waypoint<WispWaypointReveal>(waypoints.Child("Dash").At(13f, Floor), WispAnimation.Dash, "Dash!", w =>
        {
            w.revealObject = Make.Prefab("RevealedPlatform", p => p.Add<SpriteRenderer>());
            w.revealPosition = new Vector2(15f, Floor + 2f);
            w.revealCooldown = new Cooldown(0.5f);
            w.revealMessages = new[] { "Look, a platform!" };
        });
        // The manager is added after all three waypoints exist.
        waypoints.Add<WispWaypointManager>();
    }

    static BoxCollider2D Trigger(GameObject go)
    {
        // A plain BoxCollider2D with isTrigger set, returned so callers can reach its GameObject.
        return go.Add<BoxCollider2D>(c => c.isTrigger = true);
    }

    static void Collectable<T>(GameObject go, string message, Action<T> set = null) where T : TutorialCollectable
    {
        Trigger(go);
        // The sprite's name is the object's name followed by "Collectable".
        go.At<SpriteRenderer>("Sprite", s => s.sprite = Make.Sprite(go.name + "Collectable"));
        go.Add<Animator>();
        go.Add<T>(c =>
        {
            c.collectSound = Make.Clip("TutorialCollect");
            c.dialogMessages = new[] { message };
            // set runs after the shared fields, so it can override them; when it is null, nothing
            // more is set.
            set?.Invoke(c);
        });
    }

    static void Waypoint<T>(GameObject waypoint, WispAnimation animation, string message, Action<T> set = null) where T : WispWaypoint
    {
        // Each waypoint gets start and end triggers, the end one at (2, 0), and a StartPosition
        // marker at (0, 2).
        Trigger(waypoint.Child("StartTrigger")).gameObject.Add<WispWaypointTrigger>();
        Trigger(waypoint.Child("EndTrigger").At(2f, 0f)).gameObject.Add<WispWaypointTrigger>();
        waypoint.Child("StartPosition").At(0f, 2f);
        waypoint.Add<T>(w =>
        {
            w.wispAnimation = animation;
            w.dialogMessages = new[] { message };
            set?.Invoke(w);
        });
    }

    static void Wisp(GameObject wisp)
    {
        wisp.At<ParticleSystem>("Body/BurstParticles");
        wisp.Add<Animator>();
        wisp.Add<Rigidbody2D>(r => { r.gravityScale = 0f; r.drag = 5f; });
        // Zero gravity and drag 5 let the wisp float and settle. It moves at speed 20 with a 0.5
        // deadzone.
        wisp.Add<Wisp>(w => { w.speed = 20f; w.movementDeadzone = 0.5f; });
    }
}
