using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world's jobs: zone grids load and the grid editor edits and saves them; blocks take hits and break with their
/// rewards, water, plants and gems follow the simulation; the minimap lifts its fog and marks the doors; breakables
/// burst into debris.
/// </summary>
public class WorldTests : GameTest
{
    /// <summary>
    /// Looked up on every use, not cached, so after a zone or dungeon change it returns the grid of
    /// whichever GridGenerator is found then.
    /// </summary>
    static Grid Grid => Find<GridGenerator>().Grid;

    /// <summary>
    /// Maps column to x and row to y unchanged; PointAt takes the result as a world point.
    /// </summary>
    static Vector2 Cell(int column, int row) => new Vector2(column, row);

    /// <summary>
    /// Puts the mouse over a world point, as the pointer would be.
    /// </summary>
    static void PointAt(Vector2 world)
    {
        // Goes through Camera.main, so the loaded scene needs a main camera; the point is placed
        // at z 0.
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(world.x, world.y, 0)));
    }

    /// <summary>
    /// Plays a character into the first floor of a Nature dungeon through the town's way there, and holds the player
    /// still (the stand-in solves no contacts).
    /// </summary>
    static Player PlayDungeon()
    {
        Player player = Play();
        // Only starts the change; the wait below polls for up to 10 seconds until a Dungeon object
        // exists.
        GameManager.Instance.TransitionToDungeon(new DungeonTier(Tier.Tier1, Element.Nature));
        Assert.True(StandIn.RunUntil(() => Find<Dungeon>() != null, 10f), "Dungeon did not load");
        // Held before the two-second run so gravity cannot move the player while the dungeon
        // settles, and again after it to zero any velocity the player has by then.
        Hold(player);
        StandIn.Run(2f);
        return Hold(player);
    }

    /// <summary>
    /// Returns the same player so calls can chain, as in Hold(Play()).
    /// </summary>
    static Player Hold(Player player)
    {
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        return player;
    }

    /// <summary>
    /// The longer grid side spans the whole mapSize and the shorter one is scaled by the aspect
    /// ratio. Example: 200 columns by 100 rows gives scale (1, 0.5); relative (0.5, 0.5) with
    /// mapSize 100 gives (50, 25).
    /// </summary>
    static Vector2 Marker(Vector2 relativePosition)
    {
        Map map = Map.Instance;
        // Declared float so the divisions below are not integer divisions; with ints 100 / 200
        // would give 0.
        float width = Grid.parameters.columns, height = Grid.parameters.rows;
        Vector2 scale = new Vector2(Mathf.Min(1, width / height), Mathf.Min(1, height / width));
        return new Vector2(relativePosition.x * map.mapSize * scale.x, relativePosition.y * map.mapSize * scale.y);
    }

    /// <summary>
    /// Converting localPosition to Vector2 drops z, so only x and y are compared.
    /// </summary>
    static Vector2 MarkerAt(string name) => Map.Instance.transform.Find(name).localPosition;

    static void Select(GridEditor editor, string dropdown, int value)
    {
        // Passing true includes inactive children. First throws if no dropdown has that name.
        // Setting value clamps it to the option count and fires onValueChanged only when the value
        // changes.
        editor.GetComponentsInChildren<Dropdown>(true).First(d => d.name == dropdown).value = value;
    }

    /// <summary>
    /// An ability's bolt strikes the block, as the physics engine reports the trigger.
    /// </summary>
    static void Hit(Block block, int value)
    {
        // The bolt is placed one unit below the block. Its trigger message is sent to the bolt,
        // with the block's collider as the other party.
        AbilityObjectProjectile bolt = Object.Instantiate(PlayerParts.ProjectileObject("Bolt"), block.transform.position + Vector3.down, Quaternion.identity);
        bolt.BlockValue = value;
        Touch(bolt, "OnTriggerEnter2D", block.GetComponent<Collider2D>());
    }

    static JournalCategoryItemState JournalState(string sprite)
    {
        // Both First calls throw if the Block category or an item with that icon name is missing.
        return Journal.Instance.journalCategories.First(c => c.categoryType == JournalCategoryType.Block)
            .items.GetItems().First(i => i.icon.name == sprite).State;
    }

    /// <summary>
    /// Takes a quest of the type from the board's templates and accepts it with the slot's button.
    /// </summary>
    static Quest AcceptQuest(QuestType type)
    {
        Quests.Instance.SetOpen(true);
        QuestSlot slot = Quests.Instance.QuestSlots[0];
        // Built from the first template of that type on the board, then set to tier 1 before it
        // goes into the first slot.
        Quest quest = new Quest(Quests.Instance.quests.First(q => q.questType == type));
        quest.SetTier(QuestTier.tier1);
        slot.SetQuest(quest);
        slot.transform.Find("QuestPanel/AcceptButton").GetComponent<Button>().Click();
        // The board is closed again so the rest of the test runs with no panel open.
        Quests.Instance.SetOpen(false);
        Assert.Equal(QuestStatus.Accepted, quest.Status);
        return quest;
    }

    [Theory]
    [InlineData(Zone.Town, WorldParts.TownColumns, WorldParts.TownRows, WorldParts.TownGroundRow)]
    [InlineData(Zone.Arena, WorldParts.ArenaColumns, WorldParts.ArenaRows, WorldParts.ArenaGroundRow)]
    public void ZoneLoadsItsSavedGrid(Zone zone, int columns, int rows, int groundRow)
    {
        Play(zone: zone);
        GridGenerator generator = Find<GridGenerator>();
        Assert.Equal(columns, generator.parameters.columns);
        Assert.Equal(rows, generator.parameters.rows);
        // Column 0 one row above the ground row is expected to be bedrock; the middle column has
        // dirt at the ground row and air above it.
        Assert.Equal(BlockType.Bedrock, generator.Grid.GetBlockType(0, groundRow + 1));
        Assert.Equal(BlockType.Dirt, generator.Grid.GetBlockType(columns / 2, groundRow));
        Assert.Equal(BlockType.Air, generator.Grid.GetBlockType(columns / 2, groundRow + 1));
        Assert.Null(generator.TraversableGrid);
        // The map's GridImage must show the very texture the grid holds, not a copy.
        Assert.Same(generator.Grid.texture, Map.Instance.transform.Find("GridImage").GetComponent<Image>().sprite.texture);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void GridEditorPlacesRemovesAndSavesTheZoneGrid()
    {
        Hold(Play());
        GridEditor editor = Find<GridEditor>();
        Transform toggle = editor.transform.parent.Find("GridEditorButton/Button");
        toggle.Click();
        Assert.True(editor.IsOpen());
        int ground = WorldParts.TownGroundRow;

        // The enum value is used as the option index, so the dropdown's options must follow the
        // enum's order.
        Select(editor, "BlockTypeDropdown", (int)BlockType.Mineral);
        Select(editor, "MaterialRarityDropdown", (int)Rarity.Rare);
        PointAt(Cell(10, ground + 1));
        // A click on empty canvas places the selected block at the cell under the pointer; the
        // sprite name joins type and rarity.
        CanvasEmptySpace.Instance.Click();
        Assert.Equal(BlockType.Mineral, Grid.GetBlockType(10, ground + 1));
        Assert.Equal("Mineral_Rare", Grid.GetBlock(10, ground + 1).Sprite.name);

        Select(editor, "BlockTypeDropdown", (int)BlockType.Stone);
        PointAt(Cell(12, ground + 1));
        CanvasEmptySpace.Instance.Click();
        Assert.Equal(BlockType.Stone, Grid.GetBlockType(12, ground + 1));

        PointAt(Cell(10, ground + 1));
        // Dash clears the block under the pointer.
        Press("Dash");
        Assert.Equal(BlockType.Air, Grid.GetBlockType(10, ground + 1));

        // S writes the zone's grid where the game reads it from: a Resources folder of the test's own.
        Resources.Folder = Path.Combine(saveFolder, "Resources");
        // S is held for exactly one frame, then released.
        Input.SetKey(KeyCode.S, true);
        StandIn.Frame();
        Input.SetKey(KeyCode.S, false);
        string saved = File.ReadAllText(Path.Combine(saveFolder, "Resources", "Grids", "Town.txt"));
        Assert.Equal(Grid.Save().ToText(), saved);

        // Changing a cell and reloading from Resources restores the stone, which shows Load reads
        // the file that S wrote.
        Grid.SetBlockType(12, ground + 1, BlockType.Air);
        Find<GridGenerator>().Load(Zone.Town);
        Assert.Equal(BlockType.Stone, Grid.GetBlockType(12, ground + 1));
        Assert.Equal(saved, Grid.Save().ToText());
        Press("GridEditor");
        Assert.False(editor.IsOpen());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void BlocksTakeHitsFromBelowAndFromAbilitiesAndBreakWithTheirRewards()
    {
        Player player = Play();
        Quest quest = AcceptQuest(QuestType.DestroyMineralBlock);
        // Three rows above the ground leaves room for the player below the block.
        int row = WorldParts.TownGroundRow + 3;
        Grid.SetMineralBlock(20, row, Rarity.Rare);
        MineralBlock block = (MineralBlock)Grid.GetBlock(20, row);
        int items = Object.FindObjectsOfType<ItemObject>().Length;

        // The player jumps into it from below.
        player.transform.position = new Vector3(20, row - 2, 0);
        // A contact velocity of (0, 5) points upward, which counts as a hit from below. It marks
        // the block damaged but neither breaks it nor discovers it in the journal.
        Touch(block, "OnCollisionEnter2D", new Collision2D(player.GetComponent<Collider2D>(), block.GetComponent<Collider2D>(), new Vector2(0, 5)));
        Assert.NotNull(block.GetComponentInChildren<BlockDamage>());
        Assert.Equal(JournalCategoryItemState.Undiscovered, JournalState("Mineral_Rare"));

        Hit(block, 5);
        StandIn.Run(1f);
        Assert.Equal(BlockType.Air, Grid.GetBlockType(20, row));
        // Compared with == so the engine's destroyed-object equality applies; Assert.Null would
        // only check the plain reference.
        Assert.True(block == null);
        Assert.True(Object.FindObjectsOfType<ItemObject>().Length > items);
        Assert.Equal(JournalCategoryItemState.NewDiscovery, JournalState("Mineral_Rare"));
        Assert.Contains("1/", quest.GetTrackerDescription());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void WaterFlowsDownAndSidewaysPlantsFallAndGemsHoldToASide()
    {
        Play();
        int ground = WorldParts.TownGroundRow;

        // Water poured three cells above the floor falls to it, then runs sideways one level lower a cell.
        Grid.SetBlockType(30, ground + 4, BlockType.Water);
        for (int row = ground + 1; row <= ground + 4; row++)
            Assert.Equal(BlockType.Water, Grid.GetBlockType(30, row));
        // Beside the fallen column the water is at level 3 and falls to 0 four cells out, at
        // column 34. Column 35 stays air, and nothing spreads sideways above the floor row.
        Assert.Equal(3, ((WaterBlock)Grid.GetBlock(29, ground + 1)).CurrentLevel);
        Assert.Equal(0, ((WaterBlock)Grid.GetBlock(34, ground + 1)).CurrentLevel);
        Assert.Equal(BlockType.Air, Grid.GetBlockType(35, ground + 1));
        Assert.Equal(BlockType.Air, Grid.GetBlockType(29, ground + 2));

        // A plant and a gem stand on the dirt; the gem holds to the block below it.
        Grid.SetPlantBlock(40, ground + 1, Rarity.Good, Element.Nature);
        Grid.SetGemBlock(45, ground + 1, Element.Water);
        GemBlock gem = (GemBlock)Grid.GetBlock(45, ground + 1);
        Assert.Equal(Direction.Up, gem.direction);
        Assert.Equal("Plant_Nature_Good", Grid.GetBlock(40, ground + 1).Sprite.name);

        // Without their support they break.
        Hit(Grid.GetBlock(40, ground), 5);
        Hit(Grid.GetBlock(45, ground), 5);
        StandIn.Frame();
        Assert.Equal(BlockType.Air, Grid.GetBlockType(40, ground + 1));
        Assert.Equal(BlockType.Air, Grid.GetBlockType(45, ground + 1));
        Assert.Equal(JournalCategoryItemState.NewDiscovery, JournalState("Plant_Nature_Good"));
        Assert.Equal(JournalCategoryItemState.NewDiscovery, JournalState("Gem_Water"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void MinimapRevealsTheFogAroundThePlayerAndMarksTheDoors()
    {
        Player player = PlayDungeon();
        Map map = Map.Instance;
        Texture2D fog = map.transform.Find("FogImage").GetComponent<Image>().sprite.texture;
        // One fog pixel per grid column.
        Assert.Equal(Grid.parameters.columns, fog.width);

        GridIndex cell = Grid.GetMapPosition(player.transform.position).gridIndex;
        // Up (or down, near the top) from the player: revealed to the box's edge, soft just past it, fog beyond.
        int way = cell.row + map.viewportHalfHeight + 3 < Grid.parameters.rows ? 1 : -1;
        Assert.Equal(map.fogRevealColor, fog.GetPixel(cell.column, cell.row));
        Assert.Equal(map.fogRevealColor, fog.GetPixel(cell.column, cell.row + way * map.viewportHalfHeight));
        Assert.Equal(map.fogEdgeColor, fog.GetPixel(cell.column, cell.row + way * (map.viewportHalfHeight + 1)));
        Assert.Equal(map.fogColor, fog.GetPixel(cell.column, cell.row + way * (map.viewportHalfHeight + 3)));
        Assert.Equal(Marker(Grid.GetMapPosition(player.transform.position).relativePosition), MarkerAt("PlayerMarker"));

        // The exit door's marker must match its map position and differ from the start door's.
        DungeonWoodDoor exit = Find<Dungeon>().GetComponentInChildren<DungeonWoodDoor>();
        Assert.Equal(Marker(Grid.GetMapPosition(exit.transform.position).relativePosition), MarkerAt("ExitDoorMarker"));
        Assert.NotEqual(MarkerAt("ExitDoorMarker"), MarkerAt("StartDoorMarker"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void BreakablesBreakIntoDebrisAndMayDropLoot()
    {
        Player player = PlayDungeon();
        Quest quest = AcceptQuest(QuestType.DestroyBreakables);
        Breakable[] breakables = Find<Dungeon>().transform.Find("Breakables").GetComponentsInChildren<Breakable>();
        // Exactly two breakables are expected in the floor's Breakables child.
        Assert.Equal(2, breakables.Length);
        int items = Object.FindObjectsOfType<ItemObject>().Length;

        // A hard landing breaks the first, and its loot roll comes up.
        breakables[0].itemSpawnChance = 1;
        // The contact speed is one more than maxCollisionForce, just enough to break it.
        Touch(breakables[0], "OnCollisionEnter2D", new Collision2D(player.GetComponent<Collider2D>(), breakables[0].GetComponent<Collider2D>(), new Vector2(0, breakables[0].maxCollisionForce + 1)));
        StandIn.Frame();
        Assert.True(breakables[0] == null);
        Debris[] debris = Object.FindObjectsOfType<Debris>();
        Assert.NotEmpty(debris);
        Assert.All(debris, d => Assert.True(d.HasSprite));
        // Each piece must move at a speed between 1 and 20.
        Assert.All(debris, d => Assert.InRange(d.GetComponent<Rigidbody2D>().velocity.magnitude, 1f, 20f));   // flung, not shot
        StandIn.Run(1f);
        Assert.True(Object.FindObjectsOfType<ItemObject>().Length > items);
        Assert.Contains("1/", quest.GetTrackerDescription());

        // An ability's blast breaks the second; this loot roll misses.
        items = Object.FindObjectsOfType<ItemObject>().Length;
        breakables[1].itemSpawnChance = 0;
        // The blast is placed one unit left of the target and reports the trigger itself.
        AbilityObjectAreaOfEffect blast = Object.Instantiate(PlayerParts.AreaObject("Blast"), breakables[1].transform.position + Vector3.left, Quaternion.identity);
        Touch(blast, "OnTriggerEnter2D", breakables[1].GetComponent<Collider2D>());
        StandIn.Run(1f);
        Assert.True(breakables[1] == null);
        Assert.Equal(items, Object.FindObjectsOfType<ItemObject>().Length);
        Assert.Contains("2/", quest.GetTrackerDescription());

        // After two more seconds every debris spawner must have removed itself.
        StandIn.Run(2f);
        Assert.Empty(Object.FindObjectsOfType<DebrisSpawnerBase>());
        Assert.Empty(StandIn.Errors);
    }
}
