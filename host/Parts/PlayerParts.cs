/*
 * Builds the player object and its HUD, and provides the prefab factories for characters,
 * abilities, ability objects, effects and powerups. Character<T> is the shared path: it makes the
 * children, physics and audio source a character carries, then adds T with common combat, movement
 * and sound values, and runs the caller's set last so Player or Enemy values override those
 * defaults. Build runs it for Player, then adds Wardrobe and the item collector. Ability,
 * AbilityObject, Effect and Powerup each wrap Make.Prefab the same way, with defaults first and
 * the optional callback after.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parts of the game scene: the player (a Character) with its HUD: ability bar, warning, player info, progress wheel; the character, ability and effect prefabs.
/// </summary>
public static class PlayerParts
{
    // ---- The scene parts ----

    public static void Build(GameObject ui)
    {
        GameObject player = Make.Root("Player");
        // The Player tag comes from the GameTag enum name.
        player.tag = GameTag.Player.ToString();
        // Character builds every shared part and default first and runs this callback last, so
        // these Player values replace the defaults.
        Character<Player>(player, Faction.Good, p =>
        {
            p.playerName = "Player";
            p.friction = 0.5f;
            p.ignoreMouseDistance = 2f;
            p.ignoreMouseCooldown = new Cooldown(120);
            p.itemDropForce = 200;
            p.itemDropTorque = Range(-20, 20);
            p.experienceLevelFactor = 10;
            p.levelUpEffect = Make.Prefab("LevelUpEffect", go => go.Add<ParticleSystem>());
            p.playerSounds = new PlayerSounds { levelUp = Make.Clip("LevelUp") };
            // Unlock levels run from 1 to 6, and SlotMachine and NewAbility both unlock at level
            // 5.
            p.achievementUnlocks = new[]
            {
                Unlock(AchievementType.VendorStand, 1, "Vendor"), Unlock(AchievementType.BankChest, 1, "Bank"),
                Unlock(AchievementType.QuestBulletin, 1, "Quest board"), Unlock(AchievementType.AbilitySelectorOrb, 1, "Ability orb"),
                Unlock(AchievementType.ArenaDoor, 1, "Arena"), Unlock(AchievementType.GemCrafterAnvil, 2, "Gem crafter"),
                Unlock(AchievementType.CostumeWardobe, 3, "Wardrobe"), Unlock(AchievementType.TransmuterCauldron, 4, "Transmuter"),
                Unlock(AchievementType.SlotMachine, 5, "Slot machine"), Unlock(AchievementType.NewAbility, 5, "Second ability slot"),
                Unlock(AchievementType.AlchemyTable, 6, "Alchemy table"),
            };
            // GemEffect builds one gem effect per Element value, in enum order.
            p.weaponGemEffects = Array.ConvertAll((Element[])Enum.GetValues(typeof(Element)), GemEffect);
            p.abilities = new Ability[0];
            // This prefab replaces the plain DeathDebris prefab that Character set before running
            // this callback.
            p.deathDebris = Make.Prefab<PlayerDebrisSpawner>("PlayerDebris", go =>
            {
                // Mirrored equipment slots get a Left piece and a Right piece, and other slots get
                // one piece with no suffix. Each piece is a sprite with a box collider.
                foreach (PlayerEquipmentSlot slot in Enum.GetValues(typeof(PlayerEquipmentSlot)))
                    foreach (string side in slot.IsMirroredSlot() ? new[] { "Left", "Right" } : new[] { "" })
                        go.At<SpriteRenderer>("Equipment" + slot + side).gameObject.Add<BoxCollider2D>();
                go.Add<PlayerDebrisSpawner>(d => { d.debrisDuration = 2; d.debrisMass = 0.25f; d.debrisForce = new Vector2(0, 100); });
            });
        });
        // Wardrobe goes on after Player, with an empty set of weapon effect shapes.
        player.Add<Wardrobe>(w => w.weaponEffectShapes = new WeaponEffectShape[0]);
        // The item collector: a trigger on its own layer that only items touch.
        GameObject collector = player.Child("ItemCollector");
        collector.layer = (int)GameLayer.ItemOnly;
        // The trigger radius of 0.5 matches the radius of the player's own body circle.
        collector.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });

        GameObject hud = ui.Child("PlayerHud");
        hud.At<AbilityBar>("AbilityBar", b => b.abilitySlot = AbilitySlotPrefab());
        Warning(hud.Child("Warning"));
        PlayerInfo(hud.Child("PlayerInfo"));
        // Image, Animator and ProgressWheel all land on one ProgressWheel object, because Child
        // makes it once and each later At finds it.
        hud.Child("ProgressWheel").Image("Image");
        hud.At<Animator>("ProgressWheel");
        hud.At<ProgressWheel>("ProgressWheel", w => { w.timeSpan = new Cooldown(1); w.maxDistance = 1f; });
    }

    /// <summary>
    /// A station or reward the player unlocks on reaching a level.
    /// </summary>
    static AchievementUnlock Unlock(AchievementType type, int level, string name)
    {
        // Every unlock is NoTier, with text such as "Vendor unlocked!" for the name Vendor.
        return new AchievementUnlock { unlockLevel = level, achievement = new Achievement(AchievementTier.NoTier, type, name + " unlocked!") };
    }

    /// <summary>
    /// What a gem of the element adds to a weapon: its named effect on hits (as GemFactory names them: Ignite, Chill,
    /// Shock, Pacify, Expose) and a particle per rarity on the weapon.
    /// </summary>
    static WeaponGemEffect GemEffect(Element element)
    {
        AbilityEffect effect;
        // Fire gives Ignite, worth 0.5 over 2 seconds in 2 ticks as a percent of the ability
        // value. Nature gives a 0.5-second Shock stun. Spirit gives 0.7 on damage dealt and Shadow
        // 1.3 on damage received, each for 3 seconds. Every other Element value gets Chill, 0.6 on
        // movement speed for 2 seconds.
        switch (element)
        {
            case Element.Fire:
                effect = Effect<AbilityEffectPeriodic>("Ignite", AbilityEffectType.Periodic, 0.5f, 2, e =>
                {
                    e.ticks = 2;
                    e.valueType = AbilityValueType.Damage;
                    e.valueModifier = AbilityEffectValueModifier.AbilityValuePercent;
                });
                break;
            case Element.Nature:
                effect = Effect<AbilityEffect>("Shock", AbilityEffectType.Stun, 0, 0.5f);
                break;
            case Element.Spirit:
                effect = Effect<AbilityEffect>("Pacify", AbilityEffectType.DamageDealt, 0.7f, 3);
                break;
            case Element.Shadow:
                effect = Effect<AbilityEffect>("Expose", AbilityEffectType.DamageRecieved, 1.3f, 3);
                break;
            default:
                effect = Effect<AbilityEffect>("Chill", AbilityEffectType.MovementSpeed, 0.6f, 2);
                break;
        }
        // Every branch's effect, including Chill from the default branch, carries the gem's
        // element.
        effect.element = element;
        return new WeaponGemEffect
        {
            element = element,
            abilityEffect = effect,
            weaponEffect = Make.Prefab<WeaponEffect>(element + "WeaponEffect", go =>
            {
                // There is one particle child per Rarity from Common through Legendary, stepping
                // by one in underlying value, each named after its rarity.
                for (Rarity rarity = Rarity.Common; rarity <= Rarity.Legendary; rarity++)
                    go.At<ParticleSystem>(rarity.ToString());
                go.Add<WeaponEffect>();
            }),
        };
    }

    static AbilitySlot AbilitySlotPrefab()
    {
        return Make.UiPrefab("AbilitySlot", go =>
        {
            go.Image("Panel/Icon");
            go.Image("Panel/AnimatedIcon");
            go.ShadowText("Panel/SlotText");
            // The cooldown overlay starts 64 wide and 0 tall.
            go.Child("Panel/CooldownOverlay").GetComponent<RectTransform>().sizeDelta = new Vector2(64, 0);
            go.ShadowText("Panel/CooldownText");
            go.Image("Panel/CooldownGlow");
            go.Add<Animator>();
            go.Add<AbilitySlot>();
        }).GetComponent<AbilitySlot>();
    }

    static void Warning(GameObject go)
    {
        go.ShadowText("Text");
        go.Add<Animator>();
        go.Add<Warning>();
    }

    static void PlayerInfo(GameObject go)
    {
        go.ShadowText("Panel/TextPanel/NameText");
        go.ShadowText("Panel/TextPanel/LevelPanel/LevelText");
        // Health and Experience get the same parts: the ProgressBar and ValueText children come
        // first, then ProgressBarText goes on the bar object with easeFactor 10.
        foreach (string bar in new[] { "Panel/Health", "Panel/Experience" })
        {
            go.Child(bar + "/ProgressBar");
            go.ShadowText(bar + "/ValueText");
            go.At<ProgressBarText>(bar, b => b.easeFactor = 10);
        }
        go.Add<Animator>();
        go.Add<PlayerInfo>();
    }

    // ---- A character (Player or Enemy) ----

    /// <summary>
    /// Gives go every part Character.Awake and a working Character need (children, physics, layer, sounds, combat
    /// with basic melee and projectile abilities, movement with the dash and slam blasts), then adds T with those
    /// values; set fills in the rest (level, abilities, the subclass's own fields).
    /// </summary>
    public static T Character<T>(GameObject go, Faction faction, Action<T> set = null) where T : Character
    {
        go.layer = (int)GameLayer.Character;
        // The health bar sits 0.9 above the character's origin and the combat text spawner 1.2
        // above it.
        HealthBar(go.Child("HealthBar").At(0, 0.9f));
        Body(go.Child("Body"));
        go.At<CombatTextSpawner>("CombatTextSpawner", s =>
        {
            s.combatTextObject = CombatTextPrefab();
            s.spawnCooldown = new Cooldown(0.1f);
            s.maxQueueSize = 5;
            s.maxQueueSizeRange = 10;
            s.overloadCountBoost = 2;
            s.overloadCooldownBoost = 2;
            s.overloadOffset = new Vector2(0.5f, 0.25f);
            s.overloadSizeShrink = 0.6f;
            s.damageColor = Color.white;
            s.healColor = Color.green;
            s.critColor = Color.yellow;
            s.dodgeColor = Color.cyan;
            s.infoColor = Color.grey;
            s.characterSize = 0.1f;
            s.critCharacterSize = 0.15f;
        }).gameObject.At(0, 1.2f);
        go.At<CharacterAbilityEffects>("Effects", e => e.diminishingReturnsDuration = 15);
        // The dash arrow's Particles child is made first. Animator and DashArrow then go on the
        // DashArrow object that Child made on the way.
        go.Child("Visuals/DashArrow/Particles").Add<ParticleSystem>();
        go.At<Animator>("Visuals/DashArrow");
        go.At<DashArrow>("Visuals/DashArrow", a => a.minVerticalAngle = 0.1f);
        go.Child("Abilities");

        // Freezing rotation keeps the body upright under collisions. The 0.5 circle is the size
        // Body's bounds checks sit just outside.
        go.Add<Rigidbody2D>(r => r.constraints = RigidbodyConstraints2D.FreezeRotation);
        go.Add<CircleCollider2D>(c => c.radius = 0.5f);
        go.Add<EdgeCollider2D>();
        go.Add<AudioSource>(a => a.playOnAwake = false);

        // T is added only after every child and component above exists, so they are all present on
        // the object when T arrives. set runs last inside this callback, so the caller overrides
        // any default.
        return go.Add<T>(c =>
        {
            c.level = 1;
            c.faction = faction;
            c.minBaseHealth = 50;
            // Base health spans 50 to 149.
            c.maxBaseHealth = 149;
            c.healthRegenerationPercent = 0.02f;
            c.healthRegenerationTimer = new Cooldown(1);
            c.deathDelay = 1;
            c.profanityLength = 4;
            c.maxLookAngle = 60;
            c.blockDamage = 1;
            c.attributes = new Attributes();
            c.abilities = new Ability[0];
            c.deathDebris = Make.Prefab<DebrisSpawner>("DeathDebris", d => d.Add<DebrisSpawner>(s => s.debrisDuration = 1));
            c.deathDebrisForce = Range(50, 100);
            c.combat = new CharacterCombat
            {
                basicAbilityType = AbilityType.Melee,
                basicMeleeAbility = Ability("Punch", AbilityType.Melee, MeleeObject("Swipe"), 1, 0, a => a.ignoreGlobalCooldown = true),
                basicProjectileAbility = Ability("Shot", AbilityType.Projectile, ProjectileObject("Bolt"), 1, 0, a => a.ignoreGlobalCooldown = true),
                basicAbilityCooldown = new Cooldown(0.5f),
                abilityGlobalCooldown = new Cooldown(0.5f),
                basicAbilityRadius = 0.75f,
                critMultiplier = 2,
                abilityValueVariation = 0.1f,
                meleeDuration = 0.2f,
                projectileSpeed = 15,
                projectileGravity = 0.2f,
                canExitCombat = true,
                exitCombatTimer = new Cooldown(3),
            };
            c.movement = Movement();
            c.sounds = new CharacterSounds
            {
                jump = Ui.Sounds("Jump"), drop = Ui.Sounds("Drop"), dash = Ui.Sounds("Dash"), ability = Ui.Sounds("Ability"),
                crit = Ui.Sounds("Crit"), damage = Ui.Sounds("Damage"), invincible = Ui.Sounds("Invincible"),
                instantKill = Ui.Sounds("InstantKill"), shielded = Ui.Sounds("Shielded"), reflect = Ui.Sounds("Reflect"),
                dodge = Ui.Sounds("Dodge"), slam = Ui.Sounds("Slam"),
                slamStart = Make.Clip("SlamStart"), slide = Make.Clip("Slide"), respawn = Make.Clip("Respawn"),
            };
            set?.Invoke(c);
        });
    }

    static CharacterMovement Movement()
    {
        // Dash and slam each spawn their own area blast from AreaObject. Random(0.5, 0.5) gives a
        // range whose ends are both 0.5.
        return new CharacterMovement
        {
            runSpeed = 40, maxSpeed = 6, walkScalar = 0.5f, movementDeadzone = 0.05f,
            fleeCooldown = Random(0.5f, 1f), ignoreMovementInputCooldown = new Cooldown(0.2f),
            groundRequiredForJump = false, jumpPower = 600, jumpSidePop = 150, jumpWallPop = 300, airJumps = 1,
            jumpCooldown = new Cooldown(0.2f), abilityPop = 200, abilityPopMinSpeed = 0.5f,
            bumpPower = new Vector2(200, 300), bumpCooldown = new Cooldown(0.2f), bumpMinAngle = 0.5f, bumpSidePop = 0.3f,
            dashPower = 1000, dashBlockValue = 2, dashChargeDuration = new Cooldown(0.2f), dashDuration = new Cooldown(0.3f),
            dashCooldown = Random(0.5f, 0.5f), dashAbilityObject = AreaObject("DashBlast"),
            slamPop = 8, slamBlockValue = 3, slamCooldown = Random(0.5f, 0.5f), slamPopDuration = new Cooldown(0.2f),
            slamAbilityObject = AreaObject("SlamBlast"),
            climbingMassScalar = 2, climbingDistance = 0.2f, climbCooldown = new Cooldown(0.2f), hangCooldown = new Cooldown(0.3f),
            slideGravity = 0.5f, slideCooldown = new Cooldown(0.2f), dropTimer = 0.3f, dropCooldown = new Cooldown(0.2f),
            swimMass = 2, swimSpeed = 30, swimJumpBoostScalar = 0.5f,
        };
    }

    static void HealthBar(GameObject go)
    {
        go.Add<SpriteRenderer>();
        go.At<SpriteRenderer>("ProgressBar");
        go.Child("AbilityEffectIcons");
        go.Add<HealthBar>(h =>
        {
            h.easeFactor = 10;
            h.abilityEffectIcon = Make.UiPrefab("AbilityEffectIcon", icon =>
            {
                // Each effect icon is 16 by 16.
                icon.GetComponent<RectTransform>().sizeDelta = new Vector2(16, 16);
                icon.Image("BackgroundIcon");
                icon.Image("CooldownMask/ForegroundIcon");
                icon.Add<Animator>();
                icon.Add<AbilityEffectIcon>();
            }).GetComponent<AbilityEffectIcon>();
        });
    }

    /// <summary>
    /// The body CharacterBody and Wardrobe find: parts, held objects, the equipment renderers and the bounds checks
    /// (the ground check runs under the feet of a character of radius 0.5).
    /// </summary>
    static void Body(GameObject body)
    {
        // Each path makes its missing parents once, so Head, Body, Hands, LeftHand, RightHand,
        // LeftFoot and RightFoot are shared by the renderers under them.
        foreach (string part in new[] { "Head/Head", "Body/Chest", "Body/Waist", "Body/Legs", "Body/LeftWing", "Body/RightWing",
            "Hands/LeftHand/HeldObject", "Hands/LeftHand/Hands", "Hands/LeftHand/OffHand",
            "Hands/RightHand/HeldObject", "Hands/RightHand/Hands", "Hands/RightHand/MainHand", "LeftFoot/Feet", "RightFoot/Feet" })
            body.At<SpriteRenderer>(part);
        body.Child("BoundsChecks/CenterPoint");
        // The ground checks sit at x ±0.3. The step checks sit at x ±0.55, with a top check at
        // -0.2 and a bottom check at -0.45.
        body.Child("BoundsChecks/GroundCheckBack").At(-0.3f, -0.55f);
        body.Child("BoundsChecks/GroundCheckFront").At(0.3f, -0.55f);
        body.Child("BoundsChecks/StepCheckBackTop").At(-0.55f, -0.2f);
        body.Child("BoundsChecks/StepCheckBackBottom").At(-0.55f, -0.45f);
        body.Child("BoundsChecks/StepCheckFrontTop").At(0.55f, -0.2f);
        body.Child("BoundsChecks/StepCheckFrontBottom").At(0.55f, -0.45f);
        body.Add<Animator>();
        // One particle prefab is shared by all six body effects.
        GameObject effect = Make.Prefab("Effect", go => go.Add<ParticleSystem>());
        body.Add<CharacterBody>(b =>
        {
            b.sound = new CharacterBodySound { footStep = Ui.Sounds("FootStep"), skid = Ui.Sounds("Skid"), land = Ui.Sounds("Land") };
            b.lookSmoothingHead = 1;
            b.lookSmoothingHands = 1;
            b.dustPuff = b.slideEffect = b.landingEffect = b.skiddingEffect = b.slamFallEffect = b.slamLandEffect = effect;
            b.footEffectSpawnOffset = b.landingEffectSpawnOffset = b.skiddingEffectSpawnOffset = b.slidingEffectSpawnOffset = 0.5f;
        });
    }

    static CombatTextObject CombatTextPrefab()
    {
        return Make.Prefab<CombatTextObject>("CombatText", go =>
        {
            go.Child("TextShadow").Add<TextMesh>();
            go.At<Light>("TextShadow/PointLight");
            go.At<TextMesh>("TextShadow/TextColor");
            go.At<SpriteRenderer>("TextShadow/BackgroundGlow");
            // A gravity scale of 0 keeps the text from falling under physics.
            go.Add<Rigidbody2D>(r => r.gravityScale = 0);
            go.Add<Animator>(a => a.AddEvent(null, "Destroy", 1));       // the text's clip ends it
            // The text starts with a velocity drawn from -20 to 20.
            go.Add<CombatTextObject>(t => t.startVelocity = Range(-20, 20));
        });
    }

    // ---- Abilities, ability objects and effects (prefab assets) ----

    /// <summary>
    /// An Ability prefab: type, the object it spawns, value, cooldown seconds; set for the rest (behavior,
    /// valueType, effects, ignoreGlobalCooldown, ...).
    /// </summary>
    public static Ability Ability(string name, AbilityType type, AbilityObject abilityObject, float value, float cooldown, Action<Ability> set = null)
    {
        return Make.Prefab<Ability>(name, go => go.Add<Ability>(a =>
        {
            // name is used for the prefab, for abilityName and for the icon's sprite.
            a.abilityName = name;
            a.description = "Deals {V} {VT}.{E}";
            a.icon = Make.Sprite(name);
            a.type = type;
            a.role = AbilityRole.Offensive;
            // By default this is an offensive, detrimental damage ability with a power scalar of 1
            // that uses base damage. set can change any of these.
            a.behavior = AbilityBehavior.Detrimental;
            a.abilityObject = abilityObject;
            a.valueType = AbilityValueType.Damage;
            a.value = value;
            a.powerScalar = 1;
            a.useBaseDamage = true;
            a.cooldown = new Cooldown(cooldown);
            a.effects = new List<AbilityEffectObject>();
            set?.Invoke(a);
        }));
    }

    public static AbilityObjectMelee MeleeObject(string name, Action<AbilityObjectMelee> set = null)
    {
        // T is inferred as AbilityObjectMelee from set's type, and melee objects live 0.2 seconds.
        return AbilityObject(name, 0.2f, set);
    }

    public static AbilityObjectProjectile ProjectileObject(string name, Action<AbilityObjectProjectile> set = null)
    {
        // Projectiles live 2 seconds. minVelocity is set before the caller's set, and the parts
        // callback adds the body, trail, light and particles between the Sprite child and the
        // Animator.
        return AbilityObject<AbilityObjectProjectile>(name, 2f, p =>
        {
            p.minVelocity = 1;
            set?.Invoke(p);
        }, go =>
        {
            go.Add<Rigidbody2D>();
            go.Add<TrailRenderer>(t => t.startWidth = 0.2f);
            go.At<Light>("Point light");
            go.At<ParticleSystem>("Particle System");
        });
    }

    /// <summary>
    /// An area blast (dash, slam, AOE abilities): radius 1.5, hits through walls only if told so.
    /// </summary>
    public static AbilityObjectAreaOfEffect AreaObject(string name, Action<AbilityObjectAreaOfEffect> set = null)
    {
        return AbilityObject<AbilityObjectAreaOfEffect>(name, 0.3f, a =>
        {
            a.lightRange = 3;
            // This runs inside AbilityObject's Add<T> callback, after the CircleCollider2D was
            // added, so GetComponent finds it and 1.5 replaces the 0.5 set there.
            a.GetComponent<CircleCollider2D>().radius = 1.5f;
            set?.Invoke(a);
        }, go => go.At<Light>("Point light"));
    }

    public static AbilityObjectSelf SelfObject(string name)
    {
        // This is built directly instead of through AbilityObject, so it gets no collider, no
        // type, force or impact sound, and a 0.5-second life.
        return Make.Prefab<AbilityObjectSelf>(name, go =>
        {
            go.layer = (int)GameLayer.Ability;
            go.At<SpriteRenderer>("Sprite");
            go.Add<Animator>();
            go.Add<AbilityObjectSelf>(o => o.lifeSpan = new Cooldown(0.5f));
        });
    }

    /// <summary>
    /// The build order is: layer, Sprite child, the caller's parts, Animator, a trigger circle of
    /// radius 0.5, then T. This way set can reach every earlier component.
    /// </summary>
    static T AbilityObject<T>(string name, float lifeSpan, Action<T> set, Action<GameObject> parts = null) where T : AbilityObjectCollider
    {
        return Make.Prefab<T>(name, go =>
        {
            go.layer = (int)GameLayer.Ability;
            go.At<SpriteRenderer>("Sprite");
            parts?.Invoke(go);
            go.Add<Animator>();
            go.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });
            go.Add<T>(o =>
            {
                // type follows T: Projectile, AreaOfEffect, or Melee for any other collider object
                // type.
                o.type = typeof(T) == typeof(AbilityObjectProjectile) ? AbilityType.Projectile
                    : typeof(T) == typeof(AbilityObjectAreaOfEffect) ? AbilityType.AreaOfEffect : AbilityType.Melee;
                o.lifeSpan = new Cooldown(lifeSpan);
                o.force = 100;
                o.minVerticalAngle = 0.2f;
                // The impact clip is named after the object with Impact appended, such as
                // BoltImpact.
                o.impactSound = Make.Clip(name + "Impact");
                set?.Invoke(o);
            });
        });
    }

    /// <summary>
    /// An ability effect prefab of type T (AbilityEffect, AbilityEffectPeriodic, AbilityEffectAttribute,
    /// AbilityEffectPowerup, ...): kind, value, duration seconds; set for the rest.
    /// </summary>
    public static T Effect<T>(string name, AbilityEffectType type, float value, float duration, Action<T> set = null) where T : AbilityEffect
    {
        return Make.Prefab<T>(name, go => go.Add<T>(e =>
        {
            e.effectName = name;
            e.icon = Make.Sprite(name);
            e.type = type;
            e.abilityBehavior = AbilityBehavior.Detrimental;
            e.value = value;
            e.duration = duration;
            e.valueModifier = AbilityEffectValueModifier.Default;
            // Effects default to detrimental, with the Default value modifier and a single stack.
            // set can override any of these.
            e.maxStackCount = 1;
            set?.Invoke(e);
        }));
    }

    // ---- Powerups (for the dungeon's powerup spawners) ----

    /// <summary>
    /// A Powerup prefab (Animator, trigger circle, "Icon") giving effect, or the spawner's pick when null.
    /// </summary>
    public static Powerup Powerup(string name, Element element = Element.Fire, AbilityEffect effect = null)
    {
        return Make.Prefab<Powerup>(name, go =>
        {
            go.At<SpriteRenderer>("Icon");
            go.Add<Animator>(a => a.AddEvent("Collect", "Destroy", 0.5f));
            go.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });
            // The collect sound is named after the powerup with Collect appended.
            go.Add<Powerup>(p => { p.element = element; p.abilityEffect = effect; p.collectSound = Make.Clip(name + "Collect"); });
        });
    }

    /// <summary>
    /// The five powerup effects: low gravity (x0.5), xp gain (x2), luck (+0.25), invincible and one-shot kill, 20 s each.
    /// </summary>
    public static AbilityEffect[] PowerupEffects()
    {
        // All five last 20 seconds. Invincible and OneShotKill carry a value of 1 with Multiply.
        return new AbilityEffect[]
        {
            Boost(PowerupEffect.LowGravity, 0.5f, AbilityEffectScalingMode.Multiply),
            Boost(PowerupEffect.XpGain, 2f, AbilityEffectScalingMode.Multiply),
            Boost(PowerupEffect.Luck, 0.25f, AbilityEffectScalingMode.Add),
            Boost(PowerupEffect.Invincible, 1f, AbilityEffectScalingMode.Multiply),
            Boost(PowerupEffect.OneShotKill, 1f, AbilityEffectScalingMode.Multiply),
        };
    }

    static AbilityEffectPowerup Boost(PowerupEffect kind, float value, AbilityEffectScalingMode mode)
    {
        // The effect and its prefab are named after the PowerupEffect value, such as XpGain.
        return Effect<AbilityEffectPowerup>(kind.ToString(), AbilityEffectType.Powerup, value, 20, e =>
        {
            e.abilityBehavior = AbilityBehavior.Beneficial;
            e.powerupEffect = kind;
            e.scalingMode = mode;
        });
    }

    static RandomFloatRange Range(float min, float max)
    {
        return new RandomFloatRange { minValue = min, maxValue = max };
    }

    static RandomCooldown Random(float min, float max)
    {
        // The cooldown takes its length from the min-to-max range built by Range.
        return new RandomCooldown(Range(min, max));
    }
}
