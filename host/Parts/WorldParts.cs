using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts of the game scene: the block prefabs, the grid generator of a zone, the minimap and the grid editor.
///
/// For the zone scenes:
/// - <c>WorldParts.GridGenerator(parent)</c> builds a zone's GridGenerator (child "GridGenerator" of parent, or a root
///   object when parent is null) with its children "Grid", "TraversableGrid", "Background", "Foreground", a layout for
///   every GridLayoutType (NormalFloor3x3/4x4/5x5 and BossFloor1x16/16x1 are mazes with ladders and platforms,
///   BossFloor a cave, TestFloor a small flooded box), and the block prefabs of <c>Blocks()</c>.
/// - The saved grids Resources/Grids/Town.txt (60 x 20) and Arena.txt (40 x 20): bedrock all round, a flat floor whose
///   top solid row is <c>TownGroundRow</c> (3) and <c>ArenaGroundRow</c> (2). Blocks are 1 x 1 and centred on
///   (column, row), so a character stands on the Town floor at y = 3.5 (the first open row, 4, is centred on y 4);
///   open columns are 1..58 in the Town and 1..38 in the Arena.
/// - Block sprites are named after what the journal shows: the BlockType name ("Dirt", "Stone", "Water", ...), and
///   for the table-driven blocks "Mineral_&lt;Rarity&gt;", "Plant_&lt;Element&gt;_&lt;Rarity&gt;", "Gem_&lt;Element&gt;"
///   (<c>BlockSpriteNames</c> lists those a block that breaks can show).
/// </summary>
public static class WorldParts
{
    public const int TownColumns = 60, TownRows = 20, TownGroundRow = 3;
    public const int ArenaColumns = 40, ArenaRows = 20, ArenaGroundRow = 2;

    public static void Build(GameObject ui)
    {
        Map(ui);
        GridEditor(ui);
    }

    // ---- The scene parts ----

    /// <summary>
    /// The minimap HUD: one fog texel per grid cell, revealed around the player; the player and door markers.
    /// </summary>
    public static Map Map(GameObject ui)
    {
        GameObject map = ui.Child("Map");
        foreach (string image in new[] { "GridImage", "TraversableGridImage", "FogImage", "PlayerMarker", "StartDoorMarker", "ExitDoorMarker" })
            map.Image(image);
        return map.Add<Map>(m =>
        {
            m.mapSize = 200;
            m.viewportHalfWidth = 8;
            m.viewportHalfHeight = 5;
            m.fogColor = Color.black;
            m.fogEdgeColor = new Color(0, 0, 0, 0.5f);
            m.fogRevealColor = new Color(0, 0, 0, 0);
        });
    }

    /// <summary>
    /// The debug grid editor window (closed), opened and closed by its HUD button or the "GridEditor" input: a click
    /// on empty canvas places the chosen block at the mouse, Dash removes one, S saves the zone's grid.
    /// </summary>
    public static GridEditor GridEditor(GameObject ui)
    {
        GameObject editor = ui.Child("GridEditor");
        GameObject panel = editor.WindowFrame();
        panel.At<Dropdown>("BlockTypePanel/BlockTypeDropdown");
        panel.At<Dropdown>("MaterialRarityPanel/MaterialRarityDropdown");
        panel.At<Dropdown>("PlantElementPanel/PlantElementDropdown");
        GridEditor gridEditor = editor.Add<GridEditor>(e =>
        {
            e.openSounds = Ui.Sounds("GridEditorOpen");
            e.closeSounds = Ui.Sounds("GridEditorClose");
        });

        GameObject toggle = ui.Child("GridEditorButton");
        toggle.Button("Button");
        toggle.Add<Animator>();
        toggle.Add<WindowToggleButton>(t => { t.window = gridEditor; t.inputName = "GridEditor"; });
        return gridEditor;
    }

    /// <summary>
    /// A zone's grid generator: the block grid, the ladder and platform grid, the background layers and the foreground
    /// border and fog.
    /// </summary>
    public static GridGenerator GridGenerator(GameObject parent = null)
    {
        GameObject root = parent == null ? Make.Root("GridGenerator") : parent.Child("GridGenerator");
        Block[] blocks = Blocks();
        root.At<Grid>("Grid", g => GridValues(g, blocks));
        root.At<Grid>("TraversableGrid", g => GridValues(g, blocks));
        root.Child("Background");
        GameObject foreground = root.Child("Foreground");
        foreground.Child("Fog");
        foreground.Child("Border");
        foreground.Add<GridForeground>(f =>
        {
            f.borderSubdivisions = 1;
            f.border = Make.Prefab<GridForegroundBorder>("GridForegroundBorder", go => go.Add<GridForegroundBorder>(b => b.block = BackgroundBlock()));
            f.fog = Make.Prefab<GridForegroundFog>("GridForegroundFog", go =>
            {
                go.Add<SpriteRenderer>(r => r.sprite = Make.Sprite("ForegroundFog"));
                go.Add<Animator>();
                go.Add<GridForegroundFog>();
            });
            f.fogSpeed = new RandomFloatRange { minValue = 0.5f, maxValue = 1f };
            f.fogColors = FogColors();
        });
        return root.Add<GridGenerator>(g =>
        {
            g.parameters = new GridParameters();
            g.layouts = Layouts();
            g.backgroundParameters = new GridBackgroundParameters
            {
                layers = 2,
                startZ = 1,
                distanceBetweenLayers = 1,
                fillPercentIncrement = 0.05f,
                useRandomSeed = true,
                occlusionLayerSkip = 1,
                layerToCopyParameters = 1,
                fogColors = FogColors(),
                nonOccludingBlockTypes = new List<BlockType>()
            };
            g.foregroundParameters = new GridForegroundParameters { borderThickness = 2, fogLayers = 1 };
            g.background = Background();
            g.rarityChooser = new RarityProbabilityChooser
            {
                upgradeChance = 0.05f,
                probabilities = new List<RarityProbability>
                {
                    new RarityProbability { type = Rarity.Common, chance = 10 },
                    new RarityProbability { type = Rarity.Good, chance = 5 },
                    new RarityProbability { type = Rarity.Rare, chance = 3 },
                    new RarityProbability { type = Rarity.Epic, chance = 2 },
                    new RarityProbability { type = Rarity.Legendary, chance = 1 },
                    new RarityProbability { type = Rarity.Artifact, chance = 0.5f }
                }
            };
            g.mineralChance = 0.03f;
            g.plantChance = 0.1f;
            g.gemChance = 0.03f;
        });
    }

    // ---- Blocks ----

    public static string MineralSprite(Rarity rarity) => "Mineral_" + rarity;
    public static string PlantSprite(Element element, Rarity rarity) => "Plant_" + element + "_" + rarity;
    public static string GemSprite(Element element) => "Gem_" + element;

    /// <summary>
    /// The sprite names of every block a hit can break (what the journal's Block entries are keyed by), with the
    /// block's health.
    /// </summary>
    public static List<(string sprite, int health)> BlockSpriteNames()
    {
        List<(string, int)> names = new List<(string, int)> { ("Dirt", 2), ("Stone", 3) };
        foreach (Rarity rarity in Enum.GetValues(typeof(Rarity)))
            names.Add((MineralSprite(rarity), 3));
        foreach (Element element in Enum.GetValues(typeof(Element)))
            foreach (Rarity rarity in Enum.GetValues(typeof(Rarity)))
                names.Add((PlantSprite(element, rarity), (int)rarity + 1));
        foreach (Element element in Enum.GetValues(typeof(Element)))
            names.Add((GemSprite(element), 1));
        return names;
    }

    /// <summary>
    /// One prefab for every BlockType a grid places (all but Air, Background and Invalid), tagged "Block".
    /// </summary>
    public static Block[] Blocks()
    {
        return new Block[]
        {
            Block<DestructibleBlock>(BlockType.Dirt, "Dirt", b => Destructible(b, 2, 0.1f)),
            Block<DestructibleBlock>(BlockType.Stone, "Stone", b => Destructible(b, 3, 0.1f)),
            Block<Block>(BlockType.Bedrock, "Bedrock"),
            Block<MineralBlock>(BlockType.Mineral, MineralSprite(Rarity.Common), b => Destructible(b, 3, 0)),
            Block<PlantBlock>(BlockType.Plant, PlantSprite(Element.Fire, Rarity.Common), b =>
            {
                Destructible(b, 1, 0);
                b.idleSpeed = new RandomFloatRange { minValue = 0.8f, maxValue = 1.2f };
            }),
            Block<GemBlock>(BlockType.Gem, GemSprite(Element.Fire), b => Destructible(b, 1, 0)),
            Block<WaterBlock>(BlockType.Water, "Water", b => b.totalLevels = 4),
            Block<Block>(BlockType.Ladder, "Ladder"),
            Block<Block>(BlockType.Platform, "Platform")
        };
    }

    /// <summary>
    /// A block prefab: the sprite on the block itself (on a child "Sprite" for plants, with an Animator), a
    /// BoxCollider2D on every block but water (a trigger on ladders), and a "LevelText" child on water.
    /// </summary>
    static T Block<T>(BlockType type, string sprite, Action<T> set = null) where T : Block
    {
        return Make.Prefab<T>(type + "Block", go =>
        {
            go.tag = GameTag.Block.ToString();
            if (type == BlockType.Plant)
            {
                go.At<SpriteRenderer>("Sprite", r => r.sprite = Make.Sprite(sprite));
                go.Add<Animator>();
            }
            else
                go.Add<SpriteRenderer>(r => r.sprite = Make.Sprite(sprite));
            if (type == BlockType.Water)
                go.At<TextMesh>("LevelText");
            else
                go.Add<BoxCollider2D>(c => { c.size = Vector2.one; c.isTrigger = type == BlockType.Ladder; });
            go.Add<T>(b =>
            {
                b.blockType = type;
                b.impactSound = Ui.Sounds(type + "Impact");
                set?.Invoke(b);
            });
        });
    }

    static void Destructible(DestructibleBlock block, int health, float itemSpawnChance)
    {
        block.health = health;
        block.itemSpawnChance = itemSpawnChance;
        block.impactEffect = Effect("BlockImpactEffect");
        block.destroyEffect = Effect("BlockDestroyEffect");
        block.damageEffect = Make.Prefab<BlockDamage>("BlockDamage", go =>
        {
            go.Add<SpriteRenderer>();
            go.Add<BlockDamage>(d => d.sprites = new[] { Make.Sprite("BlockDamage0"), Make.Sprite("BlockDamage1"), Make.Sprite("BlockDamage2") });
        });
    }

    /// <summary>
    /// A placeholder particle effect that goes away by itself.
    /// </summary>
    static GameObject Effect(string name)
    {
        return Make.Prefab(name, go =>
        {
            go.Add<ParticleSystem>();
            go.Add<TimedChunk>(t => t.duration = 0.5f);
        });
    }

    static void GridValues(Grid grid, Block[] blocks)
    {
        grid.parameters = new GridParameters();
        grid.blockSize = Vector2.one;
        grid.blockType = BlockType.Air;
        grid.blockObjects = blocks;
        grid.maxPathSearchSize = 500;
        grid.mineralBlockSprites = RaritySprites(MineralSprite);
        List<PlantBlockSprite> plants = new List<PlantBlockSprite>();
        foreach (Element element in Enum.GetValues(typeof(Element)))
            plants.Add(new PlantBlockSprite { element = element, sprites = RaritySprites(rarity => PlantSprite(element, rarity)).sprites });
        grid.plantBlockSprites = new PlantBlockSprites { sprites = plants.ToArray() };
        grid.gemBlockSprites = new GemBlockSprites
        {
            sprites = Array.ConvertAll((Element[])Enum.GetValues(typeof(Element)), e => new ElementSprite { element = e, sprite = Make.Sprite(GemSprite(e)) })
        };
        grid.plantBlockImpactEffects = ElementEffects("PlantImpactEffect");
        grid.gemBlockDestroyEffects = ElementEffects("GemDestroyEffect");
    }

    static MaterialBlockSprites RaritySprites(Func<Rarity, string> name)
    {
        return new MaterialBlockSprites
        {
            sprites = Array.ConvertAll((Rarity[])Enum.GetValues(typeof(Rarity)), r => new RaritySprite { rarity = r, sprite = Make.Sprite(name(r)) })
        };
    }

    static ElementGameObject[] ElementEffects(string name)
    {
        return Array.ConvertAll((Element[])Enum.GetValues(typeof(Element)), e => new ElementGameObject(e, Effect(name + e)));
    }

    // ---- Layouts ----

    static GridLayoutParameters[] Layouts()
    {
        return new[]
        {
            MazeLayout(GridLayoutType.NormalFloor3x3, 3, 3),
            MazeLayout(GridLayoutType.NormalFloor4x4, 4, 4),
            MazeLayout(GridLayoutType.NormalFloor5x5, 5, 5),
            MazeLayout(GridLayoutType.BossFloor1x16, 1, 16),
            MazeLayout(GridLayoutType.BossFloor16x1, 16, 1),
            CaveLayout(GridLayoutType.BossFloor, 40, 30),
            new GridLayoutParameters
            {
                gridLayoutType = GridLayoutType.TestFloor,
                parameters = new GridParameters { columns = 16, rows = 12 },
                layers = new[] { Layer(GridLayerFillType.Flood, BlockType.Air), Border() }
            }
        };
    }

    /// <summary>
    /// Stone, dirt veins from an automaton, the maze's corridors carved out (4 cells wide, walls of 2), a bedrock rim;
    /// ladders up the vertical corridors and platforms along the horizontal ones.
    /// </summary>
    static GridLayoutParameters MazeLayout(GridLayoutType type, int mazeColumns, int mazeRows)
    {
        GridLayerParameters maze = Layer(GridLayerFillType.Maze, BlockType.Air);
        maze.mazeParameters = new MazeParameters
        {
            seed = "maze",
            useRandomSeed = true,
            mazeColumns = mazeColumns,
            mazeRows = mazeRows,
            cellSize = 4,
            wallThickness = 2,
            generationMode = MazeGenerationMode.MazeCells,
            verticalMazeCorridorParameters = Corridor(new TraversableBlockParameters
            {
                generate = true,
                axis = Axis.Vertical,
                blockType = BlockType.Ladder,
                randomLength = Ints(3, 5),
                randomVerticalDistance = Ints(4, 6),
                randomHorizontalDistance = Ints(0, 0)
            }),
            horizontalMazeCorridorParameters = Corridor(new TraversableBlockParameters
            {
                generate = true,
                axis = Axis.Horizontal,
                blockType = BlockType.Platform,
                randomLength = Ints(2, 3),
                randomVerticalDistance = Ints(0, 0),
                randomHorizontalDistance = Ints(4, 6)
            })
        };
        return new GridLayoutParameters
        {
            gridLayoutType = type,
            parameters = new GridParameters(),
            layers = new[] { Layer(GridLayerFillType.Flood, BlockType.Stone), Automaton(BlockType.Dirt, 0.45f), maze, Border() }
        };
    }

    /// <summary>
    /// An open cave: stone walls from an automaton with a dirt crust, inside a bedrock rim.
    /// </summary>
    static GridLayoutParameters CaveLayout(GridLayoutType type, int columns, int rows)
    {
        GridLayerParameters crust = Automaton(BlockType.Dirt, 0.6f);
        crust.fillType = GridLayerFillType.Crust;
        return new GridLayoutParameters
        {
            gridLayoutType = type,
            parameters = new GridParameters { columns = columns, rows = rows },
            layers = new[] { Layer(GridLayerFillType.Flood, BlockType.Air), Automaton(BlockType.Stone, 0.42f), crust, Border() }
        };
    }

    static GridLayerParameters Layer(GridLayerFillType fill, BlockType type)
    {
        return new GridLayerParameters { fillType = fill, blockType = type, cellularAutomataParameters = Cells(0, 0), mazeParameters = new MazeParameters() };
    }

    static GridLayerParameters Automaton(BlockType type, float fillPercent)
    {
        GridLayerParameters layer = Layer(GridLayerFillType.CellularAutomata, type);
        layer.cellularAutomataParameters = Cells(fillPercent, 3);
        return layer;
    }

    /// <summary>
    /// A bedrock rim one cell thick: an automaton with no fill, only its border.
    /// </summary>
    static GridLayerParameters Border()
    {
        GridLayerParameters layer = Layer(GridLayerFillType.CellularAutomata, BlockType.Bedrock);
        layer.cellularAutomataParameters.borderThickness = 1;
        return layer;
    }

    static CellularAutomataParameters Cells(float fillPercent, int smoothIterations)
    {
        return new CellularAutomataParameters
        {
            seed = "cave",
            useRandomSeed = true,
            fillPercent = fillPercent,
            fillPercentRandomRange = fillPercent > 0 ? 0.03f : 0,
            smoothIterations = smoothIterations,
            borderThickness = fillPercent > 0 ? 1 : 0,
            favorBorder = true
        };
    }

    static MazeCorridorParameters Corridor(TraversableBlockParameters blocks)
    {
        return new MazeCorridorParameters { traversableBlockParameters = new[] { blocks }, paddingLeft = 1, paddingRight = 1, paddingTop = 1, paddingBottom = 0 };
    }

    static RandomIntRange Ints(int min, int max)
    {
        return new RandomIntRange { minValue = min, maxValue = max };
    }

    // ---- Visuals ----

    static GridBackgroundBlock BackgroundBlock()
    {
        return Make.Prefab<GridBackgroundBlock>("GridBackgroundBlock", go =>
        {
            go.Add<SpriteRenderer>(r => r.sprite = Make.Sprite("BackgroundBlock"));
            go.Add<GridBackgroundBlock>();
        });
    }

    static GridBackground Background()
    {
        return Make.Prefab<GridBackground>("GridBackground", go =>
        {
            go.Child("Blocks");
            go.At<SpriteMask>("BlockMask");
            GameObject fog = go.Child("Fog");
            fog.Child("Blocks");
            fog.Add<Animator>();
            fog.Add<GridFog>(f =>
            {
                f.expand = 2;
                f.speed = new RandomFloatRange { minValue = 0.5f, maxValue = 1f };
                f.fogBlock = BackgroundBlock();
            });
            go.Add<GridBackground>(b =>
            {
                b.borderSize = 2;
                b.subdivisions = 1;
                b.fogExpand = 2;
                b.fogSpeed = new RandomFloatRange { minValue = 0.5f, maxValue = 1f };
                b.block = BackgroundBlock();
            });
        });
    }

    static ElementColors[] FogColors()
    {
        return Array.ConvertAll((Element[])Enum.GetValues(typeof(Element)), e => new ElementColors { element = e, colors = new[] { new Color(0.2f, 0.2f, 0.3f, 0.5f) } });
    }
}
