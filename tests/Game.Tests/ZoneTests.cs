/*
 * Drives the dungeon and arena scenes end to end through xUnit facts and theories: each test loads
 * a scene, advances time with StandIn, and asserts on components, on-screen text and the loaded
 * character's save data. PlayDungeon loads a character into MemoryCard before the Game scene
 * loads. It then edits GameManager's current tier in the gap before the Dungeon scene appears.
 * Contacts are simulated by passing a callback name to Touch instead of moving bodies into each
 * other, and Stand pins a character in place over a ground collider of its own. Hit and HitRift
 * reuse the player's basic melee ability object as the blow, and each test ends with NoErrors so
 * any error StandIn logged fails it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The dungeon and the arena as the player meets them: a floor, its doors, the boss, the storm, death, the arena waves
/// and results, and the hazards and pickups of a floor.
/// </summary>
public class ZoneTests : GameTest
{
    // ---- Dungeon ----

    [Fact]
    public void DungeonFloorIsGeneratedForTheTierAndLevel()
    {
        // With its default floor info this tier opens on a maze floor, not a boss floor, which the
        // Maze check below relies on.
        PlayDungeon(new DungeonTier(Tier.Tier1, Element.Nature));

        Assert.Equal(1, Find<Dungeon>().level);
        // A maze of blocks with minerals, plants and gems of the tier's element, ladders and platforms.
        GridGenerator grid = Find<GridGenerator>();
        Assert.NotNull(grid.Maze);
        Assert.Contains(grid.Grid.GetComponentsInChildren<Block>(), b => b.blockType == BlockType.Stone);
        // Assert.All passes on an empty set, so this line is what guarantees at least one mineral,
        // plant or gem exists; the gem check alone would not.
        Assert.NotEmpty(grid.Grid.GetComponentsInChildren<Block>().Where(b => b is MineralBlock || b is PlantBlock || b is GemBlock));
        Assert.All(grid.Grid.GetComponentsInChildren<GemBlock>(), gem => Assert.Equal(Element.Nature, gem.element));
        // Ladders and platforms live under TraversableGrid, apart from the solid blocks under
        // Grid.
        Assert.Contains(grid.TraversableGrid.GetComponentsInChildren<Block>(), b => b.blockType == BlockType.Ladder);
        Assert.Contains(grid.TraversableGrid.GetComponentsInChildren<Block>(), b => b.blockType == BlockType.Platform);
        // The start door closed behind the player; the exit is the other marked door, in a dead end.
        Assert.Empty(Children<DungeonVortexDoor>("Doors"));
        // Assert.Single fails on zero or on two or more wood doors, so exactly one exit remains
        // once the start door has closed.
        Vector3 exit = Assert.Single(Children<DungeonWoodDoor>("Doors")).transform.position;
        // World x and y are compared directly with corridor columns and rows, inclusive at both
        // ends, so one world unit per maze cell is assumed.
        Assert.Contains(grid.Maze.GetDeadEnds(), end => exit.x >= end.mazeCorridor.start.column && exit.x <= end.mazeCorridor.end.column
            && exit.y >= end.mazeCorridor.start.row && exit.y <= end.mazeCorridor.end.row);
        Assert.NotEqual(Marker("StartDoorMarker"), Marker("ExitDoorMarker"));
        // Below the intro levels: the fewest enemies, of the intro archetypes only.
        Assert.Equal(3, Find<EnemySpawner>().EnemyCount);
        Assert.All(Find<EnemySpawner>().GetComponentsInChildren<Enemy>(), e => Assert.Contains(e.archtype,
            new[] { EnemyArchtype.MeleeWalker, EnemyArchtype.MeleeFlyer, EnemyArchtype.ProjectileWalker, EnemyArchtype.ProjectileFlyer }));
        // Children keeps only components whose parent is named after the path, so the Torches
        // transform itself, which GetComponentsInChildren<Transform> also returns, is not counted.
        Assert.Equal(3, Children<Transform>("Torches").Length);
        Assert.Equal(2, Children<Breakable>("Breakables").Length);
        Assert.Single(Find<ChestSpawner>().GetComponentsInChildren<Chest>());
        Assert.Single(Find<PowerupSpawner>().GetComponentsInChildren<Powerup>());
        Assert.Single(Find<AbilityEffectPowerupSpawner>().GetComponentsInChildren<Powerup>());
        Assert.NotNull(Map.Instance.transform.Find("GridImage").GetComponent<Image>().sprite);
        Assert.Equal("1-1", Text(Find<DungeonTierInfo>().transform.Find("TextPanel/LeftPanel/TierText")));
        Assert.Equal("1", Text(Find<DungeonTierInfo>().transform.Find("TextPanel/RightPanel/LevelText")));
        Assert.Equal("Floor 1", NotificationText());
        NoErrors();
    }

    [Fact]
    public void ExitDoorLeadsToTheNextFloorAndCountsTheFloor()
    {
        Player player = PlayDungeon(new DungeonTier(Tier.Tier1, Element.Nature));
        Dungeon dungeon = Find<Dungeon>();
        Slots slots = Find<Slots>();

        // Done is reached when the dungeon's level becomes 2; the extra two seconds let the floor
        // transition finish before anything is read.
        EnterDoor(player, Children<DungeonWoodDoor>("Doors")[0], () => dungeon.level == 2);
        StandIn.Run(2);

        // Floor info counts floors passed: with level now 2, CurrentFloor reads 1.
        Assert.Equal(1, GameManager.Instance.CurrentDungeonTier.floorInfo.CurrentFloor);
        Assert.Equal("Floor 2", NotificationText());
        // The door the player came through closed and locked behind them.
        Assert.Equal(2, Children<DungeonWoodDoor>("Doors").Length);
        Assert.Contains(Children<DungeonWoodDoor>("Doors"), door => door.locked && !door.open);
        // The completed floor raised the quest event and then paid the slot machine a credit.
        Assert.StartsWith("1/", Text(slots.transform.Find("Window/Panel/TextPanel/CreditPanel/ValueText")));
        NoErrors();
    }

    [Theory]
    [InlineData(Tier.Tier1, Element.Nature)]
    [InlineData(Tier.Tier4, Element.Void)]
    public void BossFloorRunsMechanicsUntilTheBossDiesThenItsGemOpensTheExit(Tier tierValue, Element element)
    {
        // Both cases of the theory play a one-floor tier, so the boss is met at once.
        DungeonTier tier = OneFloor(new DungeonTier(tierValue, element));
        Player player = PlayDungeon(tier);
        Enemy boss = Find<EnemySpawner>().Boss;
        Assert.NotNull(boss);
        Assert.Null(Find<GridGenerator>().Maze);
        // On a maze floor there are no vortex doors; here the last one under Doors is taken as the
        // exit.
        DungeonVortexDoor exit = Children<DungeonVortexDoor>("Doors").Last();
        Assert.False(exit.open);

        // Bombs, effect zones and beam turrets while it lives, and food rifts.
        bool bombs = false, zones = false, beams = false, rifts = false;
        Assert.True(StandIn.RunUntil(() =>
        {
            bombs |= Count<Bomb>() > 0;
            zones |= Count<EffectZone>() > 0;
            beams |= Count<BeamEmitter>() > 0;
            rifts |= Count<FoodRift>() > 0;
            return bombs && zones && beams && rifts;
        }, 60));

        // 100000 damage is far beyond any health here, so one blow kills.
        Hit(boss, 100000);
        StandIn.Run(3);
        Assert.Equal("Victory!", NotificationText());
        // Bombs and beam emitters go at once on the boss's death, while zones and rifts may
        // linger.
        Assert.Equal(0, Count<Bomb>() + Count<BeamEmitter>());
        int zonesLeft = Count<EffectZone>();
        int riftsLeft = Count<FoodRift>();
        StandIn.Run(10);
        Assert.Equal(0, Count<Bomb>() + Count<BeamEmitter>());
        // After ten more seconds neither count may have grown, so nothing new is spawned once the
        // boss is dead.
        Assert.True(Count<EffectZone>() <= zonesLeft && Count<FoodRift>() <= riftsLeft);

        ElementalAmuletGemCollectable gem = Find<ElementalAmuletGemCollectable>();
        // The collision is built with the player's collider first and the gem's second, at zero
        // relative velocity.
        Touch(gem, "OnCollisionEnter2D", new Collision2D(player.GetComponent<CircleCollider2D>(), gem.GetComponent<CircleCollider2D>(), Vector2.zero));
        Assert.True(StandIn.RunUntil(() => exit.open, 5));
        Assert.Equal(DungeonTierStatus.Collected, MemoryCard.LoadedCharacter.GetDungeonTierStatus(tier));
        DungeonTier next = tier.GetNextDungeonTier();
        // GetNextDungeonTier may return null, and then there is no following tier whose status
        // could be checked.
        if (next != null)
            Assert.Equal(DungeonTierStatus.Available, MemoryCard.LoadedCharacter.GetDungeonTierStatus(next));
        NoErrors();
    }

    [Fact]
    public void BossOfATierWhoseGemIsCollectedOpensTheExitAtOnce()
    {
        DungeonTier tier = OneFloor(new DungeonTier(Tier.Tier1, Element.Nature));
        CharacterSaveDataV3 character = new CharacterSaveDataV3("Tester") { newGame = false };
        // Marking the tier Complete before play means its gem is already held.
        character.SetDungeonTierStatus(tier, DungeonTierStatus.Complete);
        PlayDungeon(tier, character);
        DungeonVortexDoor exit = Children<DungeonVortexDoor>("Doors").Last();

        Hit(Find<EnemySpawner>().Boss, 100000);
        Assert.True(StandIn.RunUntil(() => exit.open, 5));
        // No gem is dropped for a tier already marked Complete, and the status is left as it was,
        // not moved to Collected.
        Assert.Null(Find<ElementalAmuletGemCollectable>());
        Assert.Equal(DungeonTierStatus.Complete, character.GetDungeonTierStatus(tier));
        NoErrors();
    }

    [Fact]
    public void LastFloorExitReturnsToTheTown()
    {
        Player player = PlayDungeon(OneFloor(new DungeonTier(Tier.Tier1, Element.Nature)));
        Hit(Find<EnemySpawner>().Boss, 100000);
        StandIn.Run(3);
        ElementalAmuletGemCollectable gem = Find<ElementalAmuletGemCollectable>();
        Touch(gem, "OnCollisionEnter2D", new Collision2D(player.GetComponent<CircleCollider2D>(), gem.GetComponent<CircleCollider2D>(), Vector2.zero));
        DungeonVortexDoor exit = Children<DungeonVortexDoor>("Doors").Last();
        Assert.True(StandIn.RunUntil(() => exit.open, 5));

        // The door is destroyed when the Dungeon scene unloads; EnterDoor stops touching it then.
        EnterDoor(player, exit, () => !SceneManager.GetSceneByName(Scenes.Dungeon).isLoaded);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetSceneByName(Scenes.Town).isLoaded, 10));
        NoErrors();
    }

    [Fact]
    public void StormClosesInHurtsThePlayerOutsideItsCircleAndItsVortexChases()
    {
        Player player = PlayDungeon(new DungeonTier(Tier.Tier1, Element.Nature));
        Transform storm = Find<Dungeon>().transform.Find("Storm");
        Assert.False(storm.gameObject.activeSelf);

        // The storm warning must come within 60 seconds of play and the storm object turns active
        // within ten more.
        Assert.True(StandIn.RunUntil(() => NotificationText() == "Storm Incoming... Run!", 60));
        Assert.True(StandIn.RunUntil(() => storm.gameObject.activeSelf, 10));
        StormCircle circle = storm.GetComponentInChildren<StormCircle>();
        Transform vortex = storm.Find("StormVortex");
        // The player has reached the safe circle, around the exit; the vortex set off from the start door.
        player.transform.position = circle.transform.position;
        float size = circle.Size;
        float distance = Vector2.Distance(vortex.position, player.transform.position);
        StandIn.Run(1);
        // No damaging object exists under the storm while the player stands inside the circle.
        Assert.Null(storm.GetComponentInChildren<AbilityObject>());
        Assert.True(circle.Size < size);
        Assert.True(Vector2.Distance(vortex.position, player.transform.position) < distance);

        // The player runs out of the circle (to a spot clear of the floor's blocks).
        player.transform.position = new Vector3(-10, -10, 0);
        Touch(circle, "OnTriggerExit2D", player.GetComponent<CircleCollider2D>());
        Assert.True(StandIn.RunUntil(() => storm.GetComponentInChildren<AbilityObject>() != null, 3));
        // The storm's damage object only hurts once its trigger is entered, which is also reported
        // by hand.
        Touch(storm.GetComponentInChildren<AbilityObject>(), "OnTriggerEnter2D", player.GetComponent<CircleCollider2D>());
        StandIn.Run(1);
        Assert.True(player.currentHealth < player.TotalHealth);
        NoErrors();
    }

    [Fact]
    public void DyingInTheDungeonShowsDefeatAndReturnsToTheTown()
    {
        Player player = PlayDungeon(new DungeonTier(Tier.Tier1, Element.Nature));
        Animator defeat = Find<DefeatOverlay>().GetComponent<Animator>();

        // Evil is the enemy side, so this blow can hurt the player; the default Good would not.
        Hit(player, 100000, Faction.Evil);
        // The defeat overlay is open when its Animator's Open bool is set.
        Assert.True(StandIn.RunUntil(() => defeat.GetBool("Open"), 5));
        Assert.True(StandIn.RunUntil(() => SceneManager.GetSceneByName(Scenes.Town).isLoaded, 20));
        Assert.False(SceneManager.GetSceneByName(Scenes.Dungeon).isLoaded);
        NoErrors();
    }

    // ---- Arena ----

    [Fact]
    public void ArenaWavesGrowAndEndWhenAllAreDeadOrTimeRunsOut()
    {
        // Stand keeps the player floating in the arena so no fall ends the run.
        Player player = Play(zone: Zone.Arena);
        Stand(player);
        EnemySpawner spawner = Find<EnemySpawner>();

        Assert.True(StandIn.RunUntil(() => spawner.EnemyCount > 0, 20));
        // SummonedInWave waits out the summoners, so the first wave's full size is read, not a
        // partial count.
        int first = SummonedInWave(spawner);
        foreach (Enemy enemy in spawner.GetComponentsInChildren<Enemy>())
            Hit(enemy, 100000);
        Assert.True(StandIn.RunUntil(() => NotificationText() == "Wave 2", 10));

        Assert.True(StandIn.RunUntil(() => spawner.EnemyCount > 0, 20));
        int second = SummonedInWave(spawner);
        // Waves grow: for example a first wave of 3 must be followed by a second of 4 or more.
        Assert.True(second > first);
        Assert.All(spawner.GetComponentsInChildren<Enemy>(), e => Assert.Equal(2, e.level));
        // Nobody kills the second wave: its clock ends it.
        Assert.True(StandIn.RunUntil(() => NotificationText() == "Wave 3", 40));
        NoErrors();
    }

    [Fact]
    public void ArenaDeathShowsResultsSavesBestsAndRetryAndLeaveWork()
    {
        // The saved best is one wave; this run clears one too.
        Player player = Play(new CharacterSaveDataV3("Tester") { newGame = false, bestArenaResults = new ArenaResultsInfo(1) }, Zone.Arena);
        Stand(player);
        EnemySpawner spawner = Find<EnemySpawner>();
        Assert.True(StandIn.RunUntil(() => spawner.EnemyCount > 0, 20));
        SummonedInWave(spawner);
        foreach (Enemy enemy in spawner.GetComponentsInChildren<Enemy>())
            Hit(enemy, 100000);
        Assert.True(StandIn.RunUntil(() => NotificationText() == "Wave 2", 10));
        // Coins are read after wave 1 ends and before death, so any change below comes from the
        // results reward.
        int coins = player.coins;

        Hit(player, 100000, Faction.Evil);
        ArenaResults results = Find<ArenaResults>();
        Button retry = results.transform.Find("Window/Panel/ButtonPanel/RetryButton").GetComponent<Button>();
        // Retry is clickable only once the results window has finished opening, which may take up
        // to 30 seconds.
        Assert.True(StandIn.RunUntil(() => retry.interactable && results.GetComponent<Animator>().GetBool("Open"), 30));

        ArenaResultsInfo best = MemoryCard.LoadedCharacter.bestArenaResults;
        Assert.Equal(1, best.wavesCleared);
        Assert.True(best.timeAccumulated > 0);
        // Score equals accumulated time here, and the reward is half the score: a score of 40 pays
        // 20 coins.
        Assert.Equal(best.timeAccumulated, best.score);
        Assert.Equal("1", Text(results.transform.Find("Window/Panel/CurrentResultsPanel/RightPanel/WavesClearedTextPanel/ValueText")));
        Assert.Equal(best.score / 2, results.transform.Find("Window/Panel/RewardPanel/RewardCoins").GetComponent<PriceCoinDisplay>().GetValue());
        Assert.Equal(coins + best.score / 2, player.coins);
        // The player is alive again while the results show, so Retry can restart without a reload.
        Assert.True(player.Alive);
        Assert.Equal("1", Text(Find<ArenaInfo>().transform.Find("Window/Panel/BestWaveInfoPanel/RightPanel/ValueText")));

        Animator body = player.transform.Find("Body").GetComponent<Animator>();
        // Counting WoodDoorExit triggers before and after shows how many retries actually started.
        int entries = body.GetTriggerCount("WoodDoorExit");
        retry.Click();
        retry.Click();
        Assert.True(StandIn.RunUntil(() => NotificationText() == "Get Ready", 5));
        Assert.Equal(entries + 1, body.GetTriggerCount("WoodDoorExit"));   // a second click retries no more
        Assert.True(StandIn.RunUntil(() => spawner.EnemyCount > 0, 20));

        // The retried run is ended the same way, this time to exercise Leave.
        Hit(player, 100000, Faction.Evil);
        Button leave = results.transform.Find("Window/Panel/ButtonPanel/LeaveButton").GetComponent<Button>();
        Assert.True(StandIn.RunUntil(() => leave.interactable && results.GetComponent<Animator>().GetBool("Open"), 30));
        leave.Click();
        Assert.True(StandIn.RunUntil(() => SceneManager.GetSceneByName(Scenes.Town).isLoaded, 20));
        NoErrors();
    }

    // ---- Chests, effect zones, food rifts ----

    [Fact]
    public void ChestOpensOnceOnContactAndDropsLoot()
    {
        Player player = PlayDungeon(new DungeonTier(Tier.Tier1, Element.Nature));
        Chest chest = Find<ChestSpawner>().GetComponentInChildren<Chest>();
        int items = Count<ItemObject>();
        // One contact object serves both touches, so the second is the same player touching the
        // same chest.
        Collision2D contact = new Collision2D(player.GetComponent<CircleCollider2D>(), chest.GetComponent<Collider2D>(), Vector2.zero);

        Touch(chest, "OnCollisionEnter2D", contact);
        Touch(chest, "OnCollisionEnter2D", contact);
        // Unity destroys objects at the end of the frame, so the chest only disappears from the
        // hierarchy after this frame.
        StandIn.Frame();

        Assert.Null(Find<ChestSpawner>().GetComponentInChildren<Chest>());
        int dropped = Count<ItemObject>() - items;
        // Drops are counted as the rise in item objects, between 2 and 10 for one opening.
        Assert.InRange(dropped, 2, 10);
        // Half a second lets the dropped items run without logging errors.
        StandIn.Run(0.5f);
        NoErrors();
    }

    [Fact]
    public void EffectZoneChargesHurtsGroundedFoesAndCloses()
    {
        Player player = PlayDungeon(new DungeonTier(Tier.Tier1, Element.Nature));
        // Clear of the floor's blocks, which would stand between the zone's blast and the player.
        player.transform.position = new Vector3(-10, -10, 0);
        EffectZoneSpawner spawner = Find<EffectZoneSpawner>();
        spawner.Spawn(player.transform.position);
        EffectZone zone = spawner.GetComponentInChildren<EffectZone>();
        Collider2D body = player.GetComponent<CircleCollider2D>();
        Enemy enemy = Find<EnemySpawner>().GetComponentInChildren<Enemy>();
        // Stand gives the enemy ground beneath it, so onGround holds for the check below.
        Stand(enemy);

        Touch(zone, "OnTriggerStay2D", body);
        // The first touch only starts the zone charging; no eruption exists until the charge time
        // has passed.
        Assert.Null(zone.GetComponentInChildren<AbilityObject>());
        StandIn.Run(1.2f);
        // A grounded enemy, of the zone's own side, does not set it off; the player does.
        Assert.True(enemy.movement.onGround);
        // The grounded enemy is of the zone's own side and leaves it idle even when charged.
        Touch(zone, "OnTriggerStay2D", enemy.GetComponent<CircleCollider2D>());
        Assert.Null(zone.GetComponentInChildren<AbilityObject>());
        Touch(zone, "OnTriggerStay2D", body);
        AbilityObject eruption = zone.GetComponentInChildren<AbilityObject>();
        Assert.NotNull(eruption);
        // The eruption hurts only when its trigger is entered, reported by hand.
        Touch(eruption, "OnTriggerEnter2D", body);
        StandIn.Run(1);
        Assert.True(player.currentHealth < player.TotalHealth);

        // The zone closes and is destroyed; Unity's null comparison becomes true for a destroyed
        // object.
        Assert.True(StandIn.RunUntil(() => zone == null, 6));
        NoErrors();
    }

    [Fact]
    public void FoodRiftTakesHitsAndDropsFoodWhenBroken()
    {
        Player player = PlayDungeon(new DungeonTier(Tier.Tier1, Element.Nature));
        // The rift prefab comes from the dungeon's boss parameters and is placed two units right
        // of the player.
        FoodRift rift = Object.Instantiate(Find<Dungeon>().bossParameters.foodRift, player.transform.position + Vector3.right * 2, Quaternion.identity);
        int food = Food();

        // A block value of 2 leaves the rift standing; adding 1 more, 3 in total, breaks it.
        HitRift(rift, 2);
        StandIn.Frame();
        Assert.True(rift != null);
        HitRift(rift, 1);
        StandIn.Frame();

        Assert.True(rift == null);
        // Food is counted as item objects holding Food, so a broken rift must add at least one.
        Assert.True(Food() > food);
        NoErrors();
    }

    // ---- The player's ways in and hits ----

    /// <summary>
    /// Plays a new character in the dungeon of a tier, handed to the GameManager as the tier selector does before the
    /// zone loads, and runs until the first floor is entered.
    /// </summary>
    Player PlayDungeon(DungeonTier tier, CharacterSaveDataV3 character = null)
    {
        // Without a character given, a fresh one with newGame false is used.
        MemoryCard.LoadCharacter(character ?? new CharacterSaveDataV3("Tester") { newGame = false });
        GameScene.StartZone = Zone.Dungeon;
        SceneManager.LoadSceneAsync(Scenes.Game);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetSceneByName(Scenes.Game).isLoaded, 5));
        // The current tier object is edited in place, not replaced, and only before the Dungeon
        // scene loads, so the zone builds the requested tier.
        DungeonTier current = GameManager.Instance.CurrentDungeonTier;
        current.tier = tier.tier;
        current.element = tier.element;
        current.floorInfo = tier.floorInfo;
        Assert.True(StandIn.RunUntil(() => SceneManager.GetSceneByName(Scenes.Dungeon).isLoaded, 10));
        Player player = Find<Player>();
        Stand(player);
        // Any one of these marks entry: a floor notice, the Fight! notice, or a boss being
        // present.
        Assert.True(StandIn.RunUntil(() => NotificationText().StartsWith("Floor") || NotificationText() == "Fight!" || Find<EnemySpawner>().Boss != null, 10));
        StandIn.Run(1);
        return player;
    }

    /// <summary>
    /// A tier of one floor: its first floor is its boss floor.
    /// </summary>
    static DungeonTier OneFloor(DungeonTier tier)
    {
        // The tier keeps its StartLevel; only its floor info is rebuilt, with 1 as the second
        // argument, and the same object is returned.
        tier.floorInfo = new DungeonTierFloorInfo(tier.floorInfo.StartLevel, 1);
        return tier;
    }

    /// <summary>
    /// The stand-in solves no contacts: the character floats where it is put, on a floor of its own under its feet.
    /// </summary>
    static void Stand(Character character)
    {
        // Gravity off and zero velocity keep the character where it was put.
        character.GetComponent<Rigidbody2D>().gravityScale = 0;
        character.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GameObject ground = new GameObject("Ground");
        ground.transform.SetParent(character.transform, false);
        // The ground is a child one unit below the feet, a 3 by 1 box, so it moves with the
        // character.
        ground.transform.localPosition = new Vector3(0, -1, 0);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
    }

    /// <summary>
    /// Walks into a door holding Up, as the trigger reports each physics step, until done holds.
    /// </summary>
    static void EnterDoor(Player player, Door door, System.Func<bool> done)
    {
        player.transform.position = door.transform.position;
        // Up is held both as a button and as a full axis, since the door may read either.
        Input.SetButton("Vertical", true);
        Input.SetAxis("Vertical", 1);
        Collider2D body = player.GetComponent<CircleCollider2D>();
        Assert.True(StandIn.RunUntil(() =>
        {
            // A destroyed door compares equal to null in Unity, so the touches stop once a scene
            // change removes it.
            if (door != null)
                Touch(door, "OnTriggerStay2D", body);
            return done();
        }, 90));
        // Releasing Up keeps it from staying held for the rest of the test.
        Input.SetButton("Vertical", false);
        Input.SetAxis("Vertical", 0);
    }

    /// <summary>
    /// A blow of the given value from the other side lands on the character, as its hit box would report it.
    /// </summary>
    static void Hit(Character target, float value, Faction faction = Faction.Good)
    {
        Player player = Find<Player>();
        // The player's basic melee ability supplies the blow, and it is moved onto the target
        // before it lands.
        AbilityObject blow = player.combat.basicMeleeAbility.GetAbilityObjectInstance(null);
        blow.transform.position = target.transform.position;
        blow.Faction = faction;
        blow.Value = value;
        Touch(blow, "OnTriggerEnter2D", target.GetComponent<CircleCollider2D>());
    }

    static void HitRift(FoodRift rift, int value)
    {
        // The cast throws if the ability's object is not an AbilityObjectCollider; rifts take
        // BlockValue, not Value.
        AbilityObjectCollider blow = (AbilityObjectCollider)Find<Player>().combat.basicMeleeAbility.GetAbilityObjectInstance(null);
        blow.Faction = Faction.Good;
        blow.BlockValue = value;
        // The rift is told its trigger was entered by the blow's collider, the reverse of Hit.
        Touch(rift, "OnTriggerEnter2D", blow.GetComponent<Collider2D>());
    }

    /// <summary>
    /// Waits until the summoners of the wave are done and returns how many enemies they brought.
    /// </summary>
    static int SummonedInWave(EnemySpawner spawner)
    {
        // Only enemies already dead are subtracted: with 2 corpses and 5 new summons, 7 minus 2
        // gives 5.
        int before = spawner.GetComponentsInChildren<Enemy>().Count(e => !e.Alive);
        // Sixteen seconds are allowed for the summoners to finish.
        StandIn.Run(16);
        return spawner.GetComponentsInChildren<Enemy>().Length - before;
    }

    // ---- Reading what the player sees ----

    static void NoErrors()
    {
        // Every logged error goes into the failure message, one per line.
        Assert.True(StandIn.Errors.Count == 0, string.Join("\n", StandIn.Errors));
    }

    static T[] Children<T>(string path) where T : Component
    {
        // The filter drops both the named parent and any deeper descendants.
        return Find<Dungeon>().transform.Find(path).GetComponentsInChildren<T>().Where(c => c.transform.parent.name == path).ToArray();
    }

    static int Count<T>() where T : Object
    {
        // FindObjectsOfType skips inactive objects, so only live ones are counted.
        return Object.FindObjectsOfType<T>().Length;
    }

    static Vector2 Marker(string name)
    {
        // Markers are compared by their anchored positions on the map.
        return ((RectTransform)Map.Instance.transform.Find(name)).anchoredPosition;
    }

    static int Food()
    {
        return Object.FindObjectsOfType<ItemObject>().Count(o => o.item is Food);
    }

    static string Text(Transform shadowText)
    {
        // A shadowed label has two Text components, and the second holds the text read here; fewer
        // than two throws.
        return shadowText.GetComponentsInChildren<Text>()[1].text;
    }

    static string NotificationText()
    {
        // The notification's current text is read as the player would see it.
        return Find<Notification>().transform.Find("TextPanel").GetComponent<Text>().text;
    }
}
