/*
 * Drives the game scene through xUnit facts that check combat from end to end: movement, basic
 * attacks, the ability bar, hits and effects, enemies, death, levelling and powerups. Each fact
 * starts a session with Play or Ready and records StandIn.Errors.Count. It then feeds input by
 * setting axes, buttons, the mouse position and pointer events, and advances time with
 * StandIn.Frame, Run and RunUntil. Finally it reads back velocities, health, animator triggers and
 * UI texts. A hit is delivered by building an ability's object and sending OnTriggerEnter2D to the
 * target's collider. Each fact closes by asserting that no errors were logged after its start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The jobs of combat (issue 13): movement, basic attacks, the ability bar, hits and effects, enemies, death,
/// progression and powerups, played in the game scene.
/// </summary>
public class CombatTests : GameTest
{
    // ---- 1 movement (the Town grid: dirt at row 3, air above) ----

    [Fact]
    public void PlayerRunsJumpsFromGroundAirWallAndLedge()
    {
        Player player = Ready();
        // Only errors logged after this point count, so the final Assert.Empty ignores anything
        // logged while the scene was starting.
        int errors = StandIn.Errors.Count;
        Grid grid = Find<GridGenerator>().Grid;
        Animator animator = player.transform.Find("Body").GetComponent<Animator>();

        // Gravity 0 keeps the player on row 4, just above the dirt of row 3, while it runs right
        // for half a second.
        Place(player, 30, 4, 0);
        Input.SetAxis("Horizontal", 1);
        StandIn.Run(0.5f);
        Assert.InRange(player.GetVelocity().x, 6f, 7f);              // capped at the run speed
        Input.SetAxis("Horizontal", 0);
        // The axis is released and a frame passes so the run does not carry into the jump checks.
        StandIn.Frame();

        // The player is placed again with gravity 1, so the jumps below rise and fall normally.
        Place(player, 30, 4);
        Press("Jump");
        Assert.True(player.GetVelocity().y > 10, "ground jump");
        StandIn.Run(0.3f);
        Press("Jump");
        Assert.True(player.GetVelocity().y > 10, "air jump");
        StandIn.Run(0.3f);
        // After 0.6 s the player is still rising, so a third press must not add speed: y has to
        // come out below this value.
        float rising = player.GetVelocity().y;
        Press("Jump");
        Assert.True(player.GetVelocity().y < rising, "no second air jump");
        // The two jumps that took effect leave one Jump trigger and one Flip trigger, and the
        // refused third adds neither.
        Assert.Equal(1, animator.GetTriggerCount("Jump"));
        Assert.Equal(1, animator.GetTriggerCount("Flip"));

        // A stone column at column 31, rows 8 to 10, makes a wall directly right of cell 30,9.
        foreach (int row in new[] { 8, 9, 10 })
            grid.SetBlockType(new Vector2(31, row), BlockType.Stone);
        // The player falls at 1 unit per second beside the wall while holding right, which should
        // start a wall slide.
        Place(player, 30, 9, 1, -1);
        Input.SetAxis("Horizontal", 1);
        StandIn.Run(0.06f);
        Assert.True(player.movement.sliding, "slides down the wall");
        // A jump off the wall must push away from it, to negative x, as well as up.
        Press("Jump");
        Assert.True(player.GetVelocity().x < 0 && player.GetVelocity().y > 10, "wall jump");

        StandIn.Run(0.2f);                                           // the wall jump's push ignores input a while
        // A single stone at 36,9 gives a ledge to catch, and horizontal input is still held right
        // from the wall check.
        grid.SetBlockType(new Vector2(36, 9), BlockType.Stone);
        Place(player, 35, 9, 1, -1);
        StandIn.Run(0.06f);
        Assert.True(player.movement.hanging, "hangs on the ledge");
        Press("Jump");
        // Jumping must clear hanging and rise faster than 10.
        Assert.True(!player.movement.hanging && player.GetVelocity().y > 10, "jumps off the ledge");
        Input.SetAxis("Horizontal", 0);
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    [Fact]
    public void PlayerClimbsLaddersSwimsAndDropsThroughPlatforms()
    {
        Player player = Ready();
        int errors = StandIn.Errors.Count;
        Grid grid = Find<GridGenerator>().Grid;

        // Ladder cells at column 40, rows 4 to 7, stand on the dirt, and the player starts inside
        // them at row 5.
        foreach (int row in new[] { 4, 5, 6, 7 })
            grid.SetBlockType(new Vector2(40, row), BlockType.Ladder);
        Place(player, 40, 5);
        Input.SetAxis("Vertical", 1);
        StandIn.Run(0.2f);
        Assert.True(player.movement.climbing && player.GetVelocity().y > 0, "climbs up the ladder");
        Input.SetAxis("Vertical", 0);

        // A single water cell at 45,5 is enough to swim in.
        grid.SetBlockType(new Vector2(45, 5), BlockType.Water);
        Place(player, 45, 5);
        Input.SetAxis("Vertical", 1);
        StandIn.Run(0.1f);
        Assert.True(player.movement.swimming && player.GetVelocity().y > 0, "swims up");
        Input.SetAxis("Vertical", 0);

        // Row 3 is dirt, so this turns one ground cell into a platform, and the player stands on
        // it at row 4 with gravity 0.
        grid.SetBlockType(new Vector2(50, 3), BlockType.Platform);
        Collider2D platform = grid.GetBlock(50, 3).GetComponent<Collider2D>();
        Place(player, 50, 4, 0);
        Input.SetAxis("Vertical", -1);
        StandIn.Run(0.1f);
        Input.SetAxis("Vertical", 0);
        // Holding down for 0.1 s makes the physics ignore the pair made of the platform's collider
        // and the player's collider.
        Assert.True(Physics2D.GetIgnoreCollision(platform, player.GetComponent<CircleCollider2D>()), "drops through");
        // Within another 0.5 s, that pair must collide again.
        StandIn.Run(0.5f);
        Assert.False(Physics2D.GetIgnoreCollision(platform, player.GetComponent<CircleCollider2D>()), "solid again");
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    [Fact]
    public void PlayerAimsAtTheMouseDashesSlamsAndMustLandBeforeDashingAgain()
    {
        Player player = Ready();
        int errors = StandIn.Errors.Count;
        Transform body = player.transform.Find("Body");

        Place(player, 30, 4, 0);
        // Aiming up-left must turn the body to face left and rotate the hands toward the cursor.
        Aim(player, new Vector3(-3, 3));
        Assert.Equal(Direction.Left, body.GetComponent<CharacterBody>().facingDirection);
        Assert.InRange(body.Find("Hands").rotation.eulerAngles.z, 300f, 330f);   // up-left, mirrored

        // Placed at row 4 with gravity and then aimed up-right, the dash should follow that
        // diagonal.
        Place(player, 30, 4);
        Aim(player, new Vector3(3, 3));
        Press("Dash");
        StandIn.Run(0.3f);
        Assert.NotNull(Object.FindObjectsOfType<AbilityObjectAreaOfEffect>().FirstOrDefault(a => a.name == "DashBlast(Clone)"));
        Assert.True(player.GetVelocity().x > 5 && player.GetVelocity().y > 5, "dashes along the arrow");
        // The player is still airborne 0.6 s after dashing, so a second dash is refused and shows
        // a warning instead.
        StandIn.Run(0.3f);
        Press("Dash");
        Assert.Equal("Must land first", Text(Find<Warning>(), "Text/Text"));

        // From row 6, three rows above the dirt, briefly holding down starts a slam.
        Place(player, 30, 6);
        Input.SetAxis("Vertical", -1);
        StandIn.Run(0.04f);
        Input.SetAxis("Vertical", 0);
        Assert.True(player.movement.slamming);
        // The slam must end by landing within 3 s, and the landing leaves a SlamBlast area object
        // whose BlockValue is checked.
        Assert.True(StandIn.RunUntil(() => !player.movement.slamming, 3f), "lands");
        AbilityObjectAreaOfEffect slam = Object.FindObjectsOfType<AbilityObjectAreaOfEffect>().First(a => a.name == "SlamBlast(Clone)");
        Assert.Equal(3, slam.BlockValue);
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    // ---- 2 basic attack ----

    [Fact]
    public void HoldingThePointerAttacksWithBareHandsBothWeaponsInTurnOrATwoHanderAlone()
    {
        Player player = Ready();
        int errors = StandIn.Errors.Count;
        Animator animator = player.transform.Find("Body").GetComponent<Animator>();
        PlayerEquipment equipment = Find<PlayerEquipment>();
        // Gravity 0 keeps the player on its ground cell for every round of attacks.
        Place(player, 30, 4, 0);

        Assert.Equal(new[] { "Swipe 1 ahead", "Swipe 1 ahead" }, Attacks(player, 0.9f));   // bare hands: a punch each

        // A fast one-handed melee sword of 5 goes in the main hand and a fast one-handed ranged
        // wand of 3 in the off hand.
        equipment.SetItems(Hands(Weapon(EquipmentSlot.OneHand, WeaponType.Sword, WeaponSpeed.Fast, WeaponAttackType.Melee, 5),
            Weapon(EquipmentSlot.OneHand, WeaponType.Wand, WeaponSpeed.Fast, WeaponAttackType.Ranged, 3)));
        StandIn.Run(1f);
        Assert.Equal(new[] { "Swipe 6 ahead", "Bolt 4 ahead right" }, Attacks(player, 0.9f));   // main hand, then off hand
        Assert.Equal(2, animator.GetTriggerCount("AttackOffHand"));

        // A slow main-hand axe of 20 with an empty off hand must give a single attack in 0.9 s.
        equipment.SetItems(Hands(Weapon(EquipmentSlot.MainHand, WeaponType.Axe, WeaponSpeed.Slow, WeaponAttackType.Melee, 20), null));
        StandIn.Run(1f);
        Assert.Equal(new[] { "Swipe 22 ahead" }, Attacks(player, 0.9f));             // a two-hander alone
        Assert.Equal(1, animator.GetTriggerCount("AttackTwoHand"));
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    // ---- 3 ability bar ----

    [Fact]
    public void AbilityBarHoldsTheLearnedAbilitiesUsesOneWhenReadyShowsItsCooldownAndWarnsWhenNot()
    {
        // A level-10 save with two learned abilities fills the bar's first two slots in the order
        // given.
        Player player = Ready(new CharacterSaveDataV3("Tester") { newGame = false, level = 10, abilities = new[] { "Fireball", "Mend" } });
        int errors = StandIn.Errors.Count;
        AbilitySlot[] slots = Find<AbilityBar>().GetComponentsInChildren<AbilitySlot>();
        // Each slot shows its key number and an icon whose sprite is named after the ability.
        Assert.Equal(new[] { "1", "2" }, slots.Select(s => Text(s, "Panel/SlotText/Text")));
        Assert.Equal(new[] { "Fireball", "Mend" }, slots.Select(s => s.transform.Find("Panel/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name));
        Place(player, 30, 4, 0);
        Aim(player, new Vector3(3, 0));

        // Ability1 casts Fireball at once: its projectile appears, the slot shows 4, and the
        // cooldown glow turns on.
        Press("Ability1");
        Assert.Single(Object.FindObjectsOfType<AbilityObjectProjectile>(), p => p.name == "FireballObject(Clone)");
        Assert.Equal("4", Text(slots[0], "Panel/CooldownText/Text"));
        Assert.True(slots[0].transform.Find("Panel/CooldownGlow").gameObject.activeSelf);
        // A second press during the cooldown plays NotReady and shows a warning instead of
        // casting.
        Press("Ability1");
        Assert.Equal(1, slots[0].GetComponent<Animator>().GetTriggerCount("NotReady"));
        Assert.Equal("Ability not ready", Text(Find<Warning>(), "Text/Text"));

        // At 3.5 s the slot still shows 1; by 4.1 s the text is empty and Ready has fired once.
        StandIn.Run(3.5f);
        Assert.Equal("1", Text(slots[0], "Panel/CooldownText/Text"));
        StandIn.Run(0.6f);
        Assert.Equal("", Text(slots[0], "Panel/CooldownText/Text"));
        Assert.Equal(1, slots[0].GetComponent<Animator>().GetTriggerCount("Ready"));
        // Taking 20 damage first means a working Mend shows up as health above TotalHealth - 20.
        player.TakeDamage(20);
        Press("Ability2");
        Assert.Equal(1, slots[1].GetComponent<Animator>().GetTriggerCount("Trigger"));
        Assert.True(player.currentHealth > player.TotalHealth - 20, "mended");
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    // ---- 4 hits ----

    [Fact]
    public void HitsDealDamageThroughArmorCritShieldDodgeKnockBackHealAndRegenerateAfterCombat()
    {
        Player player = Ready();
        int errors = StandIn.Errors.Count;
        // The player is held in the air with gravity 0, so the velocity read after a hit comes
        // from knock-back alone.
        Stand(player, 0, 40);
        // With the variation at 0, every hit lands exactly its value, which the exact health
        // assertions below depend on.
        player.combat.abilityValueVariation = 0;
        player.attributes = new Attributes(armor: 2000);
        Ability punch = Melee("Punch", 10);

        // Starting from 50 health, 8 of the punch gets through, leaving 42.
        Hit(player, punch);
        Assert.Equal(42, player.currentHealth);                     // 10 less 20% armor
        Assert.True(Step(player).y > 0, "knocked back");
        // A crit chance of 1 makes this hit crit: 16 gets through, taking health from 42 to 26.
        Hit(player, punch, crit: 1);
        Assert.Equal(26, player.currentHealth);                     // doubled
        // Ward has a value of 0 and adds a Shield of 5 lasting 10 s, while health goes from 26 to
        // 27.
        Hit(player, Beneficial("Ward", 0, Effect("Shield", AbilityEffectType.Shield, 5, 10)), Faction.Good);
        Assert.Equal(27, player.currentHealth);                     // a heal is at least 1
        // The shield takes 5 of the 10, and the remaining 5 loses 20% to armor: 27 - 4 = 23, shown
        // as "(5)" and then "4".
        Hit(player, punch);
        Assert.Equal(23, player.currentHealth);                     // 5 absorbed, 5 less armor
        // Mend heals 20, taking health from 23 to 43.
        Hit(player, Beneficial("Mend", 20), Faction.Good);
        Assert.Equal(43, player.currentHealth);
        // The new attributes hold only dodge, so armor drops as well, and the punch misses
        // completely.
        player.attributes = new Attributes(dodge: 10000);
        Hit(player, punch);
        Assert.Equal(43, player.currentHealth);

        // The list opens with "!" before the first hit's 8 and closes with "-!-" after the Dodge
        // text; each hit in between adds one text, in hit order.
        Assert.Equal(new[] { "!", "8", "16", "+1", "(5)", "4", "+20", "Dodge", "-!-" }, CombatTexts(5f));
        Assert.InRange(player.currentHealth, 44, 46);               // combat ends 3 s after the last hit
        Assert.Empty(Object.FindObjectsOfType<CombatTextObject>());   // each text's clip ends it
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    [Fact]
    public void EffectsApplyStackShowTheirIconsAndExpire()
    {
        Player player = Ready();
        int errors = StandIn.Errors.Count;
        Stand(player, 0, 40);
        player.combat.abilityValueVariation = 0;
        // The effect icons are children of this node under the health bar.
        Transform icons = player.transform.Find("HealthBar/AbilityEffectIcons");

        // Burning has a value of 8 and a duration of 2, split into 4 damage ticks of 2 each.
        Hit(player, Melee("Burn", 0, Effect<AbilityEffectPeriodic>("Burning", AbilityEffectType.Periodic, 8, 2, e =>
        {
            e.ticks = 4;
            e.valueType = AbilityValueType.Damage;
        })));
        // Stunned here, and Silenced below, each last 1 s.
        Hit(player, Melee("Bash", 0, Effect("Stunned", AbilityEffectType.Stun, 0, 1)));
        // One Slowed effect of 0.5 that allows two stacks is applied three times.
        AbilityEffect slow = Effect("Slowed", AbilityEffectType.MovementSpeed, 0.5f, 1, e => e.maxStackCount = 2);
        Hit(player, Melee("Frost", 0, slow));
        Hit(player, Melee("Frost", 0, slow));
        Hit(player, Melee("Frost", 0, slow));                         // a third refreshes the weakest of two
        Hit(player, Melee("Hex", 0, Effect("Silenced", AbilityEffectType.Silence, 0, 1)));
        // Armored adds 0.5 armor for 1 s, and the Burning ticks that fall in that second show 1
        // instead of 2.
        Hit(player, Beneficial("Bless", 0, Effect<AbilityEffectAttribute>("Armored", AbilityEffectType.Attribute, 0.5f, 1, e =>
        {
            e.attributeType = AttributeType.Armor;
            e.attributeValueType = AbilityEffectAttributeValueModifier.Add;
        })), Faction.Good);
        StandIn.Frame();

        Assert.True(player.effects.Stunned && player.effects.Silenced);
        Assert.True(player.transform.Find("Body").GetComponent<Animator>().GetBool("Stunned"));
        // Two stacks of 0.5 give 0.25, which matches 0.5 × 0.5.
        Assert.Equal(0.25f, player.effects.MovementSpeedModifier, 3);
        Assert.Equal(0.5f, player.GetModifiedAttributes().armor, 3);
        // Six icons match Burning, Stunned, the two Slowed stacks, Silenced and Armored.
        Assert.Equal(6, icons.childCount);
        // None of these hits carried damage, so health is still the full 50.
        Assert.Equal(50, player.currentHealth);

        // Within 2.5 s the texts are "!" and then the four Burning ticks, 1, 1, 2 and 2, for 6 in
        // all.
        Assert.Equal(new[] { "!", "1", "1", "2", "2" }, CombatTexts(2.5f));
        Assert.Equal(44, player.currentHealth);                     // 4 ticks of 2, halved by armor for the first second
        // By then every effect has run out, so the flags, the modifier, the icons and the effect
        // list are all back to empty or neutral.
        Assert.False(player.effects.Stunned || player.effects.Silenced);
        Assert.Equal(1f, player.effects.MovementSpeedModifier);
        Assert.Equal(0, icons.childCount);
        Assert.Empty(player.effects.abilityEffects);
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    [Fact]
    public void EffectsFearSwitchFactionsStealDispelLinkAndReflect()
    {
        Player player = Ready();
        int errors = StandIn.Errors.Count;
        Stand(player, 0, 40);
        Enemy enemy = Object.Instantiate(ZoneParts.Enemy());
        // The enemy is held in the air 3 units right of the player.
        Stand(enemy, 3, 40);
        StandIn.Frame();

        // A 1 s Fear makes the player flee, and the fleeing stops by 1.6 s.
        Hit(player, Melee("Scare", 0, Effect("Feared", AbilityEffectType.Fear, 0, 1)));
        StandIn.Run(0.1f);
        Assert.True(player.movement.fleeing);
        StandIn.Run(1.5f);
        Assert.False(player.movement.fleeing);

        // A Charm delivered by a Good-faction hit turns the enemy Good for 1 s, after which it
        // returns to Evil.
        Hit(enemy, Melee("Charm", 0, Effect<AbilityEffectFactionSwitch>("Charmed", AbilityEffectType.FactionSwitch, 0, 1)), Faction.Good);
        Assert.Equal(Faction.Good, enemy.faction);
        StandIn.Run(1.5f);
        Assert.Equal(Faction.Evil, enemy.faction);

        // The player gets a Haste of 1.5 movement speed for 10 s; the enemy's Steal then moves
        // beneficial effects from the player onto itself.
        Hit(player, Beneficial("Haste", 0, Effect("Hasted", AbilityEffectType.MovementSpeed, 1.5f, 10, e => e.abilityBehavior = AbilityBehavior.Beneficial)), Faction.Good);
        Hit(player, Melee("Snatch", 0, Effect<AbilityEffectSteal>("Steal", AbilityEffectType.Steal, 1f, 0, e => e.abilityBehavior = AbilityBehavior.Beneficial)), caster: enemy);
        StandIn.Frame();
        Assert.Equal(1f, player.effects.MovementSpeedModifier);
        Assert.Equal(1.5f, enemy.effects.MovementSpeedModifier);

        // A detrimental slow followed by a Dispel of detrimental effects must leave the player's
        // speed at 1.
        Hit(player, Melee("Frost", 0, Effect("Slowed", AbilityEffectType.MovementSpeed, 0.5f, 10)));
        Hit(player, Beneficial("Cleanse", 0, Effect<AbilityEffectDispel>("Dispel", AbilityEffectType.Dispel, 0, 0,
            e => e.dispelAbilityBehavior = AbilityBehavior.Detrimental)), Faction.Good);
        StandIn.Frame();
        Assert.Equal(1f, player.effects.MovementSpeedModifier);

        int enemyHealth = enemy.currentHealth;
        // Drain is a Link of 3 cast by the enemy on the player, and the test expects the caster's
        // own health to drop by 3.
        Hit(player, Melee("Leech", 0, Effect<AbilityEffectLink>("Drain", AbilityEffectType.Link, 3, 0, e => e.valueType = AbilityValueType.Damage)), caster: enemy);
        Assert.Equal(enemyHealth - 3, enemy.currentHealth);
        // With a 10 s Reflect up, the enemy's 5-point punch must leave the player's health
        // unchanged and cost the enemy more health.
        Hit(player, Beneficial("Mirror", 0, Effect("Reflecting", AbilityEffectType.Reflect, 0, 10)), Faction.Good);
        int playerHealth = player.currentHealth;
        Hit(player, Melee("Punch", 5), caster: enemy);
        Assert.Equal(playerHealth, player.currentHealth);
        Assert.True(enemy.currentHealth < enemyHealth - 3, "reflected onto the caster");
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    // ---- 5 enemies ----

    [Fact]
    public void EnemySpawnsForItsLevelIdlesWithoutAggroChasesAttacksAndDiesForExperienceLootQuestAndJournal()
    {
        // The Dungeon is played directly, without Ready, and the test waits for the spawner's
        // first enemy plus 3 more seconds.
        Player player = Play(zone: Zone.Dungeon);
        EnemySpawner spawner = Find<EnemySpawner>();
        Assert.True(StandIn.RunUntil(() => spawner.EnemyCount > 0, 10f));
        StandIn.Run(3f);
        int errors = StandIn.Errors.Count;
        // The elimination quest is accepted through its button so that the kill below counts
        // toward it.
        QuestSlot quest = Quests.Instance.QuestSlots.First(q => q.Quest.questType == QuestType.EliminateEnemies);
        quest.transform.Find("QuestPanel/AcceptButton").GetComponent<UnityEngine.UI.Button>().Click();

        // Clearing the spawner removes the random enemies, so the enemy spawned below is the only
        // living one.
        spawner.Clear();
        StandIn.Frame();
        GridGenerator grid = Find<GridGenerator>();
        // The spot is the block at the grid's middle column and middle row.
        Vector2 spot = grid.Grid.GetBlockPosition(grid.parameters.columns / 2, grid.parameters.rows / 2);
        // Air is written at the spot on every Grid layer under the generator, not only the main
        // grid.
        foreach (Grid layer in grid.GetComponentsInChildren<Grid>())
            layer.SetBlockType(spot, 9, BlockType.Air);
        Stand(player, spot.x, spot.y);
        // With aggro off, the spawned enemy must not move toward the player.
        spawner.EnableAggro(false);
        // Archetypes are refreshed for level 7 before an enemy is spawned at that level.
        spawner.RefreshEnemyArchtypes(7);
        spawner.Spawn(7, spot + new Vector2(7, 0), EnemyClass.Regular);
        Enemy enemy = spawner.GetComponentsInChildren<Enemy>().Single(e => e.Alive);
        Assert.Equal(7, enemy.level);
        Assert.Equal(0.5f, enemy.combat.basicAbilityCooldown.duration);   // no archetype here names the ability speed
        // The expected speed scalar depends on the archetype: 0.5 for SlowArmored, 1.5 for
        // SquishyFast and 1 for any other.
        Assert.Equal(enemy.archtype == EnemyArchtype.SlowArmored ? 0.5f : enemy.archtype == EnemyArchtype.SquishyFast ? 1.5f : 1f,
            enemy.movement.SpeedScalar);
        // None of these four archetypes may be chosen at level 7.
        Assert.DoesNotContain(enemy.archtype, new[] { EnemyArchtype.MeleeWalker, EnemyArchtype.MeleeFlyer, EnemyArchtype.ProjectileWalker, EnemyArchtype.ProjectileFlyer });
        // The enemy is held in the air 7 units right of the player.
        Stand(enemy, spot.x + 7, spot.y);

        StandIn.Run(1f);
        Assert.Equal(spot.x + 7, enemy.transform.position.x);               // no aggro: it stays put

        // Once aggro is on, the enemy must close in and spawn an ability object of its own within
        // 10 s.
        spawner.EnableAggro(true);
        AbilityObject blow = null;
        Assert.True(StandIn.RunUntil(() => (blow = Object.FindObjectsOfType<AbilityObject>().FirstOrDefault(a => a.Caster == enemy)) != null, 10f), "attacks");
        Assert.True(enemy.transform.position.x < spot.x + 7, "chases");
        int health = player.currentHealth;
        // The enemy's blow is sent straight into the player's collider, so the hit lands wherever
        // the blow happens to be.
        Touch(blow, "OnTriggerEnter2D", player.GetComponent<CircleCollider2D>());
        Assert.True(player.currentHealth < health, "hurts the player");

        int items = Object.FindObjectsOfType<ItemObject>().Length;
        Assert.Equal(0, player.currentExperience);
        // A Good-faction Crush of 100000 from the player kills the level-7 enemy and credits the
        // player with the kill.
        Hit(enemy, Melee("Crush", 100000), Faction.Good, caster: player);
        Assert.False(enemy.Alive);
        Assert.Equal(2, player.level);                                    // 7 x 2 experience: 10 for level 2, 4 toward 3
        Assert.Equal(4, player.currentExperience);
        Assert.True(Object.FindObjectsOfType<ItemObject>().Length > items, "loot");
        Assert.Equal("Enemies 1/10", quest.Quest.GetTrackerDescription());
        // The journal's enemy category must hold exactly one item matching this enemy, and it must
        // be marked as a new discovery.
        JournalCategoryItem entry = Journal.Instance.journalCategories.Single(c => c.categoryType == JournalCategoryType.Enemy)
            .items.GetItems().Single(i => i.IsMatch(enemy));
        Assert.Equal(JournalCategoryItemState.NewDiscovery, entry.State);
        // The body must be destroyed within 3 s; a destroyed Unity object compares equal to null.
        Assert.True(StandIn.RunUntil(() => enemy == null, 3f), "the body goes");
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    // ---- 6 death, respawn and progression ----

    [Fact]
    public void PlayerKilledInTheArenaFallsThenRespawnsWithFullHealth()
    {
        // The Arena is played without Ready's wait, and the player is held in the air where it
        // spawned.
        Player player = Play(zone: Zone.Arena);
        int errors = StandIn.Errors.Count;
        Stand(player, player.transform.position.x, player.transform.position.y);
        Transform healthBar = player.transform.Find("HealthBar");

        // 1000 damage kills outright, and health stops at 0 rather than going negative.
        Hit(player, Melee("Crush", 1000));
        Assert.False(player.Alive);
        Assert.Equal(0, player.currentHealth);
        // One frame later, the health bar is hidden, the body's Dead flag is set and a debris
        // spawner exists.
        StandIn.Frame();
        Assert.False(healthBar.gameObject.activeSelf);
        Assert.True(player.transform.Find("Body").GetComponent<Animator>().GetBool("Dead"));
        Assert.NotNull(Find<PlayerDebrisSpawner>());

        // Within 15 s the player must be alive again at TotalHealth, with the bar shown again and
        // Dead cleared.
        Assert.True(StandIn.RunUntil(() => player.Alive, 15f), "respawned");
        Assert.Equal(player.TotalHealth, player.currentHealth);
        Assert.True(healthBar.gameObject.activeSelf);
        Assert.False(player.transform.Find("Body").GetComponent<Animator>().GetBool("Dead"));
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    [Fact]
    public void ExperienceLevelsThePlayerUpHealsRaisesAbilityDamageAndUnlocksAtTheLevel()
    {
        Player player = Ready(new CharacterSaveDataV3("Tester") { newGame = false, abilities = new[] { "Fireball" } });
        int errors = StandIn.Errors.Count;
        Stand(player, 30, 8);
        // The 10-point punch leaves health below full, so reading 51 after the level-up shows that
        // levelling healed the player.
        Hit(player, Melee("Punch", 10));
        // The GemCrafterAnvil achievement starts locked and must unlock on reaching level 2.
        AchievementUnlock anvil = player.achievementUnlocks.Single(u => u.achievement.type == AchievementType.GemCrafterAnvil);
        Assert.Equal(AchievementState.Locked, anvil.State);

        Assert.Equal(25, player.GainExperience(25));                  // 10 to reach level 2, 15 toward level 3
        StandIn.Frame();
        Assert.Equal(2, player.level);
        Assert.Equal(15, player.currentExperience);
        Assert.Equal(51, player.currentHealth);
        // Fireball's value rises to 2 with the new level.
        Assert.Equal(2, player.abilities[0].value);
        Assert.Equal(AchievementState.NewlyUnlocked, anvil.State);
        PlayerInfo info = Find<PlayerInfo>();
        Assert.Equal("2", Text(info, "Panel/TextPanel/LevelPanel/LevelText/Text"));
        Assert.Equal("51 / 51", Text(info, "Panel/Health/ValueText/Text"));
        // Experience reads 15 out of the 40 needed for level 3.
        Assert.Equal("15 / 40", Text(info, "Panel/Experience/ValueText/Text"));
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    // ---- 7 powerups ----

    [Fact]
    public void PowerupsArePickedUpOnContactAndApplyTheirEffect()
    {
        Player player = Ready();
        int errors = StandIn.Errors.Count;
        // The player sits at 30,8 with gravity, and the enemy is held one cell to its right.
        Place(player, 30, 8);
        Enemy enemy = Object.Instantiate(ZoneParts.Enemy());
        Stand(enemy, 31, 8);
        AbilityEffect[] effects = PlayerParts.PowerupEffects();         // low gravity, xp gain, luck, invincible, one-shot

        // Low gravity must set floating and a gravity scale of 0.5 within 0.04 s.
        Powerup lowGravity = Collect(player, effects[0]);
        StandIn.Run(0.04f);
        Assert.True(player.movement.floating);
        Assert.Equal(0.5f, player.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(1, lowGravity.GetComponent<Animator>().GetTriggerCount("Collect"));
        // Touching the same powerup a second time must not add a second effect.
        Touch(lowGravity, "OnTriggerEnter2D", player.GetComponent<CircleCollider2D>());
        Assert.Single(player.effects.abilityEffects);                    // collected once

        Collect(player, effects[1]);
        // With the xp-gain powerup active, 2 experience is credited as 4.
        Assert.Equal(4, player.GainExperience(2));
        Collect(player, effects[2]);
        StandIn.Frame();
        // The luck powerup sets the item spawner's upgrade chance to 0.25.
        Assert.Equal(0.25f, ItemSpawner.Instance.parameters.rarityChooser.upgradeChance);
        Collect(player, effects[3]);
        int health = player.currentHealth;
        Hit(player, Melee("Punch", 10));
        // While invincible, a 10-point punch changes nothing.
        Assert.Equal(health, player.currentHealth);
        Collect(player, effects[4]);
        // With one-shot active, the player's melee swipe is marked InstantKill and kills the enemy
        // on contact.
        Assert.NotEmpty(Attacks(player, 0.3f));
        AbilityObject swipe = Object.FindObjectsOfType<AbilityObjectMelee>().Last();
        Assert.True(swipe.InstantKill);
        Touch(swipe, "OnTriggerEnter2D", enemy.GetComponent<CircleCollider2D>());
        Assert.False(enemy.Alive);
        StandIn.Run(0.5f);
        Assert.Empty(Object.FindObjectsOfType<Powerup>());              // the Collect clip ends each
        Assert.Empty(StandIn.Errors.Skip(errors));
    }

    // ---- helpers ----

    /// <summary>
    /// Plays the Town and waits out its entrance (the warp-in animations), after which the player takes input.
    /// </summary>
    static Player Ready(CharacterSaveDataV3 character = null)
    {
        Player player = Play(character);
        StandIn.Run(1.5f);
        return player;
    }

    /// <summary>
    /// One hit of an ability on target, as Character.TryUseAbility spawns it and the physics engine delivers it.
    /// </summary>
    static AbilityObject Hit(Character target, Ability ability, Faction faction = Faction.Evil, float crit = 0, Character caster = null)
    {
        // Value comes from the ability, so the value passed to Melee or Beneficial becomes the
        // hit's damage or healing.
        AbilityObject hit = ability.GetAbilityObjectInstance(null);
        // The caster may stay null; the Link and Reflect checks pass the enemy, so the effect has
        // someone to reach back to.
        hit.Caster = caster;
        hit.Faction = faction;
        hit.Value = ability.value;
        // A crit chance of 1 is what the tests pass to force a crit.
        hit.CritChance = crit;
        hit.transform.position = target.transform.position;
        // The trigger goes straight to the target's CircleCollider2D.
        Touch(hit, "OnTriggerEnter2D", target.GetComponent<CircleCollider2D>());
        return hit;
    }

    /// <summary>
    /// Aims to the right, holds the attack pointer down on the empty canvas for the given seconds and returns the ability objects the
    /// player spawned meanwhile, as "name value" (and "ahead" when seen away from the player's centre, "right" for a projectile flying right),
    /// in order.
    /// </summary>
    static string[] Attacks(Player player, float seconds)
    {
        // Aiming right first is what lets a projectile's x velocity decide the " right" label.
        Aim(player, new Vector3(3, 0));
        GameObject canvas = CanvasEmptySpace.Instance.gameObject;
        // The Attack button is set and a frame passes before the pointer-down event reaches the
        // empty canvas space.
        Input.SetButton("Attack", true);
        StandIn.Frame();
        ExecuteEvents.Execute(canvas, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
        // Ability objects that already exist are mapped to null, so the loop skips them and they
        // are left out of the result.
        var seen = Object.FindObjectsOfType<AbilityObject>().ToDictionary(a => a, a => (string)null);
        // Each pass advances one frame, so 0.9 s gives about 45 passes.
        for (float t = 0; t < seconds; t += 0.02f)
        {
            StandIn.Frame();
            // Each new object is labelled once, when first seen: its name without "(Clone)" and
            // its Value, then " ahead" beyond 0.5 from the player, " right" if its Rigidbody2D
            // moves right faster than 10 (an object without one never gets it), and " upside down"
            // for a negative y scale. For example, a Swipe of 6 spawned 1 unit away reads "Swipe 6
            // ahead".
            foreach (AbilityObject a in Object.FindObjectsOfType<AbilityObject>().Where(a => !seen.ContainsKey(a)))
                seen[a] = a.name.Replace("(Clone)", "") + " " + a.Value + (Vector2.Distance(a.transform.position, player.transform.position) > 0.5f ? " ahead" : "")
                    + (a.GetComponent<Rigidbody2D>()?.velocity.x > 10 ? " right" : "") + (a.transform.localScale.y < 0 ? " upside down" : "");
        }
        // Releasing mirrors the press: the button goes off, a frame passes, then the pointer-up
        // event is sent.
        Input.SetButton("Attack", false);
        StandIn.Frame();
        ExecuteEvents.Execute(canvas, new PointerEventData(null), ExecuteEvents.pointerUpHandler);
        // Only the labels of objects spawned during the hold remain.
        return seen.Values.Where(a => a != null).ToArray();
    }

    /// <summary>
    /// A powerup as the dungeon's spawner makes it, touched by the player.
    /// </summary>
    static Powerup Collect(Player player, AbilityEffect effect)
    {
        // The powerup is spawned at the player's position and touched at once, so picking it up
        // needs no movement.
        Powerup powerup = Object.Instantiate(PlayerParts.Powerup("Powerup"), player.transform.position, Quaternion.identity);
        powerup.SetAbilityEffect(effect);
        Touch(powerup, "OnTriggerEnter2D", player.GetComponent<CircleCollider2D>());
        return powerup;
    }

    static string Text(Component owner, string path)
    {
        // The path is relative to the owner's transform, for example Panel/CooldownText/Text.
        return owner.transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    static Weapon Weapon(EquipmentSlot slot, WeaponType type, WeaponSpeed speed, WeaponAttackType attack, int damage)
    {
        // The name and sprite both come from the weapon type, such as "Sword"; with empty
        // attributes and no gems, test weapons differ only in slot, damage, speed and attack type.
        return new Weapon(Make.Sprite(type.ToString()), type.ToString(), Rarity.Common, 10, 1, slot, new Attributes(), new Gem[0],
            damage, type, speed, attack);
    }

    /// <summary>
    /// The equipment list as saved (in PlayerEquipmentSlot order) with only the hands filled.
    /// </summary>
    static Equipment[] Hands(Weapon mainHand, Weapon offHand)
    {
        // There are eight entries indexed by PlayerEquipmentSlot; every slot other than the two
        // hands stays null, and offHand may be null too.
        Equipment[] items = new Equipment[8];
        items[(int)PlayerEquipmentSlot.MainHand] = mainHand;
        items[(int)PlayerEquipmentSlot.OffHand] = offHand;
        return items;
    }

    /// <summary>
    /// Places a character at a cell of the zone's grid, at rest, with gravity (or none, to stay put).
    /// </summary>
    static void Place(Character character, int column, int row, float gravity = 1, float fall = 0)
    {
        // The position comes from the zone grid's cell; gravity 0 keeps the character at that
        // cell, and a negative fall gives it a starting downward speed.
        character.transform.position = Find<GridGenerator>().Grid.GetBlockPosition(column, row);
        character.GetComponent<Rigidbody2D>().gravityScale = gravity;
        character.GetComponent<Rigidbody2D>().velocity = new Vector2(0, fall);
    }

    /// <summary>
    /// Moves the mouse to a point relative to the character and lets a frame pass.
    /// </summary>
    static void Aim(Character character, Vector3 offset)
    {
        // The world point is recomputed from the character's current position before each of the
        // three frames, so the cursor keeps its offset even if the character moves.
        for (int i = 0; i < 3; i++)
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(character.transform.position + offset));
            StandIn.Frame();
        }
    }

    /// <summary>
    /// Places a character in open air and holds it there (the stand-in solves no contacts, so it would fall).
    /// </summary>
    static void Stand(Character character, float x, float y)
    {
        // z is 0, and zeroing gravity and velocity keeps the character at x, y until something
        // pushes it.
        character.transform.position = new Vector3(x, y);
        character.GetComponent<Rigidbody2D>().gravityScale = 0;
        character.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    static Ability Melee(string name, float value, params AbilityEffect[] effects)
    {
        // The ability object is a melee object named name + "Swipe", such as "PunchSwipe", and
        // each effect is wrapped in its own AbilityEffectObject.
        return PlayerParts.Ability(name, AbilityType.Melee, PlayerParts.MeleeObject(name + "Swipe"), value, 0,
            a => a.effects.AddRange(effects.Select(e => new AbilityEffectObject(e))));
    }

    static Ability Beneficial(string name, float healing, params AbilityEffect[] effects)
    {
        // The object is an area object named name + "Blast" with a healing value; the tests always
        // pair these abilities with Faction.Good.
        return PlayerParts.Ability(name, AbilityType.AreaOfEffect, PlayerParts.AreaObject(name + "Blast"), healing, 0, a =>
        {
            a.behavior = AbilityBehavior.Beneficial;
            a.valueType = AbilityValueType.Healing;
            a.effects.AddRange(effects.Select(e => new AbilityEffectObject(e)));
        });
    }

    static AbilityEffect Effect(string name, AbilityEffectType type, float value, float duration, System.Action<AbilityEffect> set = null)
    {
        // This forwards to PlayerParts.Effect, and set may adjust fields of the base
        // AbilityEffect.
        return PlayerParts.Effect(name, type, value, duration, set);
    }

    static T Effect<T>(string name, AbilityEffectType type, float value, float duration, System.Action<T> set = null) where T : AbilityEffect
    {
        // The generic overload lets set reach subclass fields such as ticks, attributeType or
        // dispelAbilityBehavior.
        return PlayerParts.Effect(name, type, value, duration, set);
    }

    static Vector2 Step(Character character)
    {
        // One frame passes before the velocity is read, so knock-back from the previous hit shows
        // up.
        StandIn.Frame();
        return character.GetVelocity();
    }

    /// <summary>
    /// Runs the given seconds and returns the texts the combat text spawners have shown, those still there included, in order.
    /// </summary>
    static string[] CombatTexts(float seconds)
    {
        // Keying the dictionary by object means each text is read once, when first seen.
        var seen = new System.Collections.Generic.Dictionary<CombatTextObject, string>();
        // t runs from 0 up to and including seconds, and the last pass only reads without
        // advancing, so a text created in the final frame is still caught; 5 s comes to about 250
        // frames.
        for (float t = 0; t <= seconds; t += 0.02f)
        {
            foreach (CombatTextObject text in Object.FindObjectsOfType<CombatTextObject>().Where(c => !seen.ContainsKey(c)))
                seen[text] = text.transform.Find("TextShadow/TextColor").GetComponent<TextMesh>().text;
            if (t < seconds)
                StandIn.Frame();
        }
        return seen.Values.ToArray();
    }
}
