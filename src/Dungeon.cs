/*
 * Builds and runs one dungeon floor at a time: it picks a grid layout, generates the grid, places
 * the doors, and fills the floor with enemies, props and pickups, or with a boss on a boss floor,
 * then adds an optional storm. Start calls Generate and then plays the entry sequence. Each time
 * the exit door is entered, FloorTransition raises the level, regenerates the same scene and
 * re-enables input and aggro. On a boss floor, BossMechanics loops through randomly chosen attacks
 * until BossKilled stops it and either drops the amulet gem or opens the exit. Every spawn step
 * records the positions it uses in occupiedPositions so later steps avoid them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Dungeon : CombatZone
{
    public int level;
    public CellGridParameters seedParameters;
    public GameObject torch;
    public DungeonWoodDoor dungeonWoodDoor;
    public DungeonVortexDoor dungeonVortexDoor;
    public ElementalAmuletGemCollectable elementalAmuletGem;
    public RandomAudioClipCollection ambientSounds;
    public ElementColor[] elementAmbientLightColors;
    public Breakable[] breakables;
    public bool spawnDoors;
    public bool startAtDoor;
    public bool spawnBoss;
    public bool spawnStorm;
    public bool controlGridLayout;
    public int stormCircleMinLevel;
    public int stormVortexMinLevel;
    public float doorBlockClearRadius;
    public float eliteSpawnChance;
    public float chestSpawnChance;
    public float powerupSpawnChance;
    public float abilityEffectPowerupSpawnChance;
    public float enemyDoorSpawnBuffer;
    public IntToggle eliteSpawnCount;
    public IntToggle chestSpawnCount;
    public IntToggle powerupSpawnCount;
    public IntToggle abilityEffectPowerupSpawnCount;
    public DungeonSpawnParameters[] dungeonSpawnParameters;
    Door startDoor;
    Door exitDoor;
    Storm storm;
    ChestSpawner chestSpawner;
    ItemSpawner itemSpawner;
    PowerupSpawner powerupSpawner;
    AbilityEffectPowerupSpawner abilityEffectPowerupSpawner;
    EffectZoneSpawner effectZoneSpawner;
    BeamEmitterSpawner beamEmitterSpawner;
    BombSpawner bombSpawner;
    Transform doorsTransform;
    Transform torchesTransform;
    Transform breakablesTransform;
    DungeonTierInfo dungeonTierInfo;
    /// <summary>
    /// Seeded in Awake from seedParameters; it drives layout, door, breakable, pickup-position and
    /// boss choices. RollForChance and torch placement use UnityEngine.Random instead.
    /// </summary>
    System.Random random;
    /// <summary>
    /// SpawnDoors needs at least this many maze dead ends, so the start and exit doors can go in
    /// two different ones.
    /// </summary>
    const int doorCount = 2;
    public const int FinalBossFloorCount = 3;

    protected override void Awake()
    {
        base.Awake();
        GameManager.Instance.SetZone(Zone.Dungeon);
        // The starting level comes from the current tier. LoadNextDungeonFloor then raises it on
        // each transition.
        level = GameManager.Instance.CurrentDungeonTier.floorInfo.StartLevel;
        storm = transform.Find("Storm").GetComponent<Storm>();
        chestSpawner = FindObjectOfType<ChestSpawner>();
        itemSpawner = FindObjectOfType<ItemSpawner>();
        powerupSpawner = FindObjectOfType<PowerupSpawner>();
        abilityEffectPowerupSpawner = FindObjectOfType<AbilityEffectPowerupSpawner>();
        effectZoneSpawner = FindObjectOfType<EffectZoneSpawner>();
        beamEmitterSpawner = FindObjectOfType<BeamEmitterSpawner>();
        bombSpawner = FindObjectOfType<BombSpawner>();
        doorsTransform = transform.Find("Doors");
        torchesTransform = transform.Find("Torches");
        breakablesTransform = transform.Find("Breakables");
        dungeonTierInfo = FindObjectOfType<DungeonTierInfo>();
        // Boss floors only exist when spawnBoss is set, so the tier info display receives the same
        // flag.
        dungeonTierInfo.SetDungeonTier(GameManager.Instance.CurrentDungeonTier, spawnBoss);
        SetElement(GameManager.Instance.CurrentDungeonTier.element);
        // Created last in Awake because Start → Generate consumes it immediately.
        random = new System.Random(seedParameters.NextSeedHashCode());
    }
    void Start()
    {
        // Generate must run before EnterDungeon, since the entry sequence opens the startDoor that
        // SpawnDoors creates.
        Generate();
        StartCoroutine(EnterDungeon());
    }
    void Clear()
    {
        itemSpawner.Clear();
        chestSpawner.Clear();
        enemySpawner.Clear();
        powerupSpawner.Clear();
        abilityEffectPowerupSpawner.Clear();
        ClearChildren(doorsTransform);
        ClearChildren(torchesTransform);
        ClearChildren(breakablesTransform);
        // A fresh list for each floor. Doors, enemies, breakables and pickups all add to it during
        // Generate.
        occupiedPositions = new List<Vector3>();
    }
    void ClearChildren(Transform transform)
    {
        // Destroy is deferred until the end of the frame, so the old children still exist while
        // the new floor is being spawned.
        foreach (Transform child in transform)
            Destroy(child.gameObject);
    }
    void Generate()
    {
        // Wipes the previous floor first, because FloorTransition calls Generate again on the same
        // scene.
        Clear();
        UpdateDungeonTierInfo();
        gridGenerator.level = level;
        GridLayoutType gridLayoutType = GetGridLayoutType();
        // Looked up before grid generation so the same entry feeds standard-floor spawns and the
        // storm. It is null when no entry matches the layout.
        DungeonSpawnParameters parameters = GetDungeonSpawnParameters(gridLayoutType);
        gridGenerator.Generate(gridLayoutType);

        if (spawnDoors)
        {
            // Doors are placed right after the grid exists and before enemies, because
            // SpawnEnemies and TrySpawnStorm both read the door positions.
            SpawnDoors();

            if (startAtDoor)
                player.transform.position = startDoor.transform.position;
        }

        enemySpawner.RefreshEnemyArchtypes(level);

        if (OnBossFloor)
            GenerateBossFloor();
        else
            GenerateStandardFloor(parameters);

        TrySpawnStorm(parameters);
        // Enemies stay passive while the floor is revealed. EnterDungeon or FloorTransition turns
        // aggro back on once the player gets control.
        enemySpawner.EnableAggro(false);
    }
    GridLayoutType GetGridLayoutType()
    {
        // With controlGridLayout off, the generator keeps whatever layout it already has
        // configured.
        if (!controlGridLayout)
            return gridGenerator.gridLayoutType;
        if (OnBossFloor)
            return GridLayoutType.BossFloor;
        if (GameManager.Instance.CurrentDungeonTier.FinalBoss)
            return GetRandomFinalBossFloorGridLayoutType();
        GridLayoutType gridLayoutType = GetRandomStandardFloorGridLayoutType();
        // Rerolls until the layout's spawn entry allows the current level. For example, at level 2
        // a layout whose minLevel is 5 is rejected and drawn again.
        while (GetDungeonSpawnParameters(gridLayoutType).minLevel > level)
            gridLayoutType = GetRandomStandardFloorGridLayoutType();
        return gridLayoutType;
    }
    GridLayoutType GetRandomStandardFloorGridLayoutType()
    {
        // Next(0, 3) yields 0, 1 or 2, so only the first three GridLayoutType values are ever
        // picked.
        return (GridLayoutType)random.Next(0, 3);
    }
    GridLayoutType GetRandomFinalBossFloorGridLayoutType()
    {
        return (GridLayoutType)random.Next(0, 3);
    }
    void GenerateBossFloor()
    {
        // The boss appears at the exit door, which stays closed on boss floors until the boss is
        // dealt with.
        enemySpawner.Spawn(level, exitDoor.transform.position, EnemyClass.Boss);
        enemySpawner.Boss.OnDeath += BossKilled;
        // The handle is kept so BossKilled can stop the attack loop.
        bossMechanics = StartCoroutine(BossMechanics());
        MusicManager.Instance.PlayMusic(MusicZone.Boss);
    }
    void GenerateStandardFloor(DungeonSpawnParameters parameters)
    {
        // Without a spawn entry for the layout, enemies, torches and breakables are skipped, but
        // elites, chests and pickups are still attempted below.
        if (parameters != null)
        {
            if (parameters.enemySpawnCount.enabled)
            {
                // Below Enemy.IntroLevels the floor always gets the minimum count. From that level
                // on, the count comes from GetValue.
                int enemySpawnCount = level < Enemy.IntroLevels ? parameters.enemySpawnCount.MinValue() : parameters.enemySpawnCount.GetValue();
                SpawnEnemies(enemySpawnCount);
            }
            if (parameters.torchSpawnCount.enabled)
                SpawnTorches(parameters.torchSpawnCount.GetValue());
            if (parameters.breakableSpawnCount.enabled)
                SpawnBreakables(parameters.breakableSpawnCount.GetValue());
        }
        // Runs after the regular enemies, so elites also avoid the positions those enemies took.
        if (eliteSpawnCount.enabled)
            SpawnElites();
        if (chestSpawnCount.enabled)
            SpawnChests();
        if (powerupSpawnCount.enabled)
            SpawnPowerups();
        if (abilityEffectPowerupSpawnCount.enabled)
            SpawnAbilityEffectPowerups();
    }
    DungeonSpawnParameters GetDungeonSpawnParameters(GridLayoutType gridLayoutType)
    {
        // Returns the first entry whose gridLayout matches the layout.
        foreach (DungeonSpawnParameters parameters in dungeonSpawnParameters)
            if (parameters.gridLayout == gridLayoutType)
                return parameters;
        return null;
    }
    void SpawnDoors()
    {
        // A vortex door marks the first floor's entrance and the boss floor's exit. Every other
        // door is wooden. Both doors start at random block positions, in case the maze relocation
        // below does not happen.
        startDoor = Instantiate(GetDoor(OnStartFloor), gridGenerator.Grid.GetRandomBlockPosition(), Quaternion.identity, doorsTransform);
        exitDoor = Instantiate(GetDoor(OnBossFloor), gridGenerator.Grid.GetRandomBlockPosition(), Quaternion.identity, doorsTransform);
        // Entering the exit door starts FloorTransition.
        exitDoor.OnEnter(ExitDoorEntered);
        if (gridGenerator.Maze != null)
        {
            List<MazeCell> deadEnds = gridGenerator.Maze.GetDeadEnds();
            if (deadEnds.Count >= doorCount)
            {
                int randomIndex = random.Next(0, deadEnds.Count);
                int randomIndex2 = random.Next(0, deadEnds.Count);
                // Redraws until the two indices differ, so the doors never share a dead end.
                while (randomIndex == randomIndex2)
                    randomIndex2 = random.Next(0, deadEnds.Count);
                PlaceDoor(startDoor, deadEnds[randomIndex].mazeCorridor);
                PlaceDoor(exitDoor, deadEnds[randomIndex2].mazeCorridor);
            }
        }
        // The map receives grid-relative positions for both doors after any relocation.
        Map.Instance.SetDoorPositions(gridGenerator.Grid.GetMapPosition(startDoor.transform.position).relativePosition, gridGenerator.Grid.GetMapPosition(exitDoor.transform.position).relativePosition);
        if (OnStartFloor)
            (startDoor as DungeonVortexDoor).SetElement(GameManager.Instance.CurrentDungeonTier.element);
        else if (OnBossFloor)
        {
            DungeonVortexDoor vortexDoor = exitDoor as DungeonVortexDoor;
            vortexDoor.SetElement(GameManager.Instance.CurrentDungeonTier.element);
            vortexDoor.Clear();
            // The boss-floor exit starts shut. BossKilled or gem collection opens it.
            StartCoroutine(vortexDoor.SetOpen(false));
        }
    }
    void PlaceDoor(Door door, MazeCorridor mazeCorridor)
    {
        List<Vector3> platformPositions = gridGenerator.GetBlockPositions(new BlockType[] { BlockType.Platform }, mazeCorridor.start, mazeCorridor.end, true);
        // If the corridor has platforms, the door stands one unit above a random platform and the
        // traversable grid marks that cell as air. Otherwise the door goes to the corridor's
        // default block and the cell below it is marked as a platform, so the door has something
        // to stand on.
        if (platformPositions.Count > 0)
        {
            door.transform.position = platformPositions[random.Next(0, platformPositions.Count)] + Vector3.up;
            if (gridGenerator.TraversableGrid != null)
                gridGenerator.TraversableGrid.SetBlockType(door.transform.position, BlockType.Air);
        }
        else
        {
            door.transform.position = gridGenerator.Grid.GetBlockPosition(mazeCorridor.DefaultDoorBlockIndex);
            if (gridGenerator.TraversableGrid != null)
                gridGenerator.TraversableGrid.SetBlockType(door.transform.position + Vector3.down, BlockType.Platform);
        }
        // Sets the surroundings out to doorBlockClearRadius with BlockType.Air (Bedrock is also
        // passed), then reserves the door position.
        gridGenerator.Grid.SetBlockType(door.transform.position, doorBlockClearRadius, BlockType.Air, BlockType.Bedrock);
        occupiedPositions.Add(door.transform.position);
    }
    Door GetDoor(bool onBoundryFloor)
    {
        if (!onBoundryFloor)
            return dungeonWoodDoor;
        return dungeonVortexDoor;
    }
    void SpawnEnemies(int count, EnemyClass enemyClass = EnemyClass.Regular)
    {
        // Enemies are created first at the origin. SetEnemyPositions below moves them onto the
        // filtered candidate positions.
        for (int i = 0; i < count; i++)
            enemySpawner.Spawn(level, Vector2.zero, enemyClass);
        List<Vector3> groundPositions = gridGenerator.GetGroundBlockPositions();
        List<Vector3> airPositions = gridGenerator.GetBlockPositions(new BlockType[] { BlockType.Air }, false);

        groundPositions.RemovePositions(occupiedPositions);
        airPositions.RemovePositions(occupiedPositions);
        
        // Both ground and air candidates closer than enemyDoorSpawnBuffer to the start door are
        // dropped, so enemies don't start right next to the player.
        groundPositions.RemovePositionsNearDoor(startDoor.transform.position, enemyDoorSpawnBuffer);
        airPositions.RemovePositionsNearDoor(startDoor.transform.position, enemyDoorSpawnBuffer);

        // A position that is both ground and air is kept only as ground.
        airPositions.RemovePositions(groundPositions);

        enemySpawner.SetEnemyPositions(airPositions, groundPositions);
        // The enemy spawner's reported positions are reserved so that breakables and pickups avoid
        // them.
        occupiedPositions.AddRange(enemySpawner.GetEnemyPositions());
    }
    void SpawnTorches(int count)
    {
        // Torches ignore occupiedPositions and don't add to it. Each chosen position is removed
        // from the list, so no two torches share one.
        List<Vector3> positions = gridGenerator.GetBlockPositions(new BlockType[] { BlockType.Air, BlockType.Plant }, false);
        for (int i = 0; i < count; i++)
        {
            if (positions.Count > 0)
            {
                // Maps value onto 0..Count-1 by rounding. For example, with 5 positions and a
                // value of 0.6, 0.6 × 4 = 2.4 rounds to index 2.
                int randomIndex = Mathf.RoundToInt(UnityEngine.Random.value * (positions.Count - 1));
                Instantiate(torch, positions[randomIndex], Quaternion.identity, torchesTransform);
                positions.RemoveAt(randomIndex);
            }
            else
                return;
        }
    }
    void SpawnBreakables(int count)
    {
        List<Vector3> positions = gridGenerator.GetGroundBlockPositions();

        positions.RemovePositions(occupiedPositions);

        for (int i = 0; i < count; i++)
        {
            // Spawns nothing when there are no breakable prefabs or no free ground left, but the
            // loop still runs count times.
            if (breakables.Length > 0 && positions.Count > 0)
            {
                int randomBreakableIndex = random.Next(0, breakables.Length);
                int randomPositionIndex = random.Next(0, positions.Count);
                Breakable breakable = Instantiate(breakables[randomBreakableIndex], positions[randomPositionIndex], Quaternion.identity, breakablesTransform);
                occupiedPositions.Add(positions[randomPositionIndex]);
                positions.RemoveAt(randomPositionIndex);
                breakable.SetLevel(level);
            }
        }
    }
    void SpawnElites()
    {
        // The strict > means that at exactly Enemy.IntroLevels the regular count is no longer
        // pinned to its minimum, yet elites still can't appear.
        if (level > Enemy.IntroLevels && RollForChance(eliteSpawnChance))
            SpawnEnemies(eliteSpawnCount.GetValue(), EnemyClass.Elite);
    }
    void SpawnChests()
    {
        // Chests are placed only on ground positions. Powerups and ability-effect powerups can
        // also use air and plant blocks.
        TrySpawn(chestSpawner, chestSpawnChance, chestSpawnCount.GetValue(), true);
    }
    void SpawnPowerups()
    {
        TrySpawn(powerupSpawner, powerupSpawnChance, powerupSpawnCount.GetValue());
    }
    void SpawnAbilityEffectPowerups()
    {
        TrySpawn(abilityEffectPowerupSpawner, abilityEffectPowerupSpawnChance, abilityEffectPowerupSpawnCount.GetValue());
    }
    void TrySpawn(Spawner spawner, float spawnChance, int count, bool groundOnly = false)
    {
        // One roll decides the whole batch. When it passes, all count items spawn, each on a
        // distinct unoccupied position.
        if (RollForChance(spawnChance))
        {
            List<Vector3> positions = groundOnly ? gridGenerator.GetGroundBlockPositions() : gridGenerator.GetBlockPositions(new BlockType[] { BlockType.Air, BlockType.Plant }, false);
            positions.RemovePositions(occupiedPositions);
            for (int i = 0; i < count; i++)
            {
                int randomIndex = random.Next(0, positions.Count);
                spawner.Spawn(level, positions[randomIndex]);
                occupiedPositions.Add(positions[randomIndex]);
                positions.RemoveAt(randomIndex);
            }
        }
    }
    IEnumerator EnterDungeon()
    {
        // The camera snaps before the overlay fades, so the floor is revealed already centered on
        // the player.
        CameraController.Instance.SnapToPlayer();
        (startDoor as DungeonVortexDoor).Clear();
        AudioSourceManager.Instance.PlayBackgroundSound(ambientSounds.GetAudioClip(), true);
        yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(false));
        CameraController.Instance.Zoom(ZoomLevel.Default);
        yield return StartCoroutine((startDoor as DungeonVortexDoor).SetOpen(true));
        yield return StartCoroutine(player.WaitForAnimation("Spawn", CharacterAnimationLayer.DungeonVortexDoor));
        // Not awaited: the door closes and destroys itself while the player already has control.
        StartCoroutine((startDoor as DungeonVortexDoor).CloseAndDestroy());
        Notification.Instance.Show(string.Format("Floor {0}", level));
        player.ReceiveInput(true);
        enemySpawner.EnableAggro(true);
    }
    IEnumerator FloorTransition()
    {
        player.ReceiveInput(false);
        // The final floor leads back to town instead of to another generated floor.
        if (!GameManager.Instance.CurrentDungeonTier.floorInfo.OnFinalFloor)
        {
            yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(true));
            // Runs while the overlay fully covers the screen, so the old floor being destroyed and
            // the new one being built are never visible.
            LoadNextDungeonFloor();
            CameraController.Instance.SnapToPlayer();
            yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(false));
            // After regeneration startDoor is the new floor's door, and the player plays the
            // wooden-door exit animation from it.
            yield return StartCoroutine(startDoor.SetOpen(true));
            yield return StartCoroutine(player.WaitForAnimation("WoodDoorExit", CharacterAnimationLayer.DungeonWoodDoor));
            CameraController.Instance.Zoom(ZoomLevel.Default);
            if (OnBossFloor)
            {
                // On the boss floor, control is only returned after the three-step countdown
                // finishes.
                yield return StartCoroutine(Notification.Instance.Countdown(3, "Fight!"));
                AudioSourceManager.Instance.PlayOneShot(bossParameters.aggroSounds.GetAudioClip());
            }
            else
                Notification.Instance.Show(string.Format("Floor {0}", level));
            startDoor.SetInteractable(false);
            player.ReceiveInput(true);
            enemySpawner.EnableAggro(true);
            // The door closes behind the player and then locks, and it is made interactable again
            // once locked.
            yield return StartCoroutine(startDoor.SetOpen(false));
            StartCoroutine(startDoor.SetLocked(true));
            startDoor.SetInteractable(true);
        }
        else
            ExitDungeon();
        // Reached on both branches, after the next floor is shown or after the town transition has
        // been requested.
        GameManager.Instance.CompleteDungeonFloor();
    }
    void ExitDungeon()
    {
        GameManager.Instance.TransitionToTown();
    }
    void LoadNextDungeonFloor()
    {
        // The level is raised before the floor counter and before Generate, so the new floor's
        // spawns use it. For example, level 4 with an increment of 2 gives 6.
        level += GameManager.Instance.CurrentDungeonTier.FloorLevelIncrement;
        // This must come before Generate so OnStartFloor and OnBossFloor report the new floor.
        GameManager.Instance.CurrentDungeonTier.IncrementDungeonFloor();
        Generate();
    }
    protected override IEnumerator PlayerDeath()
    {
        // A 2-second pause before the screen fades and the defeat overlay is waited out, after
        // which the game returns to town.
        yield return new WaitForSeconds(2f);
        yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(true));
        yield return StartCoroutine(DefeatOverlay.Instance.WaitForSetOpen(false));
        GameManager.Instance.TransitionToTown();
    }

    // Boss
    public BossParameters bossParameters;
    Coroutine bossMechanics;
    Coroutine foodRiftMechanics;
    Coroutine stormMechanics;
    /// <summary>
    /// Reset by Clear on every floor. Doors, enemies, breakables and pickups append to it, and
    /// later spawns check it.
    /// </summary>
    List<Vector3> occupiedPositions;
    /// <summary>
    /// Cached by BossMechanics when a boss floor starts. Food rifts and beam emitters are placed on
    /// these positions.
    /// </summary>
    List<Vector3> airBlockPositions;
    List<Vector3> effectZonePotentialPositions;
    void BossKilled(Vector2 position)
    {
        // All three boss-floor coroutines are stopped so no further attacks, rifts or storm spawns
        // happen after the boss dies.
        if (stormMechanics != null)
            StopCoroutine(stormMechanics);
        if (bossMechanics != null)
            StopCoroutine(bossMechanics);
        if (foodRiftMechanics != null)
            StopCoroutine(foodRiftMechanics);
        storm.SetActive(false);
        bombSpawner.DestroyAll();
        beamEmitterSpawner.DestroyAll();
        Notification.Instance.Show("Victory!");
        AudioSourceManager.Instance.PlayOneShot(bossParameters.deathSounds.GetAudioClip());
        // The gem drops only while this tier is below Collected. Once it has been collected, the
        // exit opens directly.
        if (GameManager.Instance.GetCurrentDungeonTierStatus() < DungeonTierStatus.Collected)
        {
            ElementalAmuletGemCollectable gem = Instantiate(elementalAmuletGem, position, Quaternion.identity, transform);
            // Collecting the gem updates tier progress and opens the exit.
            gem.OnCollected(collectable => StartCoroutine(ElementalAmuletGemCollected(collectable)));
            gem.SetElement(GameManager.Instance.CurrentDungeonTier.element);
        }
        else
            StartCoroutine((exitDoor as DungeonVortexDoor).SetOpen(true));
    }
    IEnumerator ElementalAmuletGemCollected(ElementalAmuletCollectable collectable)
    {
        // Marks this tier collected and, if a next tier exists, makes it available before the exit
        // door opens.
        MemoryCard.LoadedCharacter.SetDungeonTierStatus(GameManager.Instance.CurrentDungeonTier, DungeonTierStatus.Collected);
        DungeonTier nextDungeonTier = GameManager.Instance.CurrentDungeonTier.GetNextDungeonTier();
        if (nextDungeonTier != null)
            MemoryCard.LoadedCharacter.SetDungeonTierStatus(nextDungeonTier, DungeonTierStatus.Available);
        yield return StartCoroutine((exitDoor as DungeonVortexDoor).SetOpen(true));
    }
    void ExitDoorEntered(Door door)
    {
        StartCoroutine(FloorTransition());
    }
    bool RollForChance(float chance)
    {
        // Compares a UnityEngine.Random value against chance. A chance of 0 or below never passes,
        // and 0.25 passes about a quarter of the time.
        return UnityEngine.Random.value < chance;
    }
    void UpdateDungeonTierInfo()
    {
        dungeonTierInfo.UnlockDungeonFloor(level,  GameManager.Instance.CurrentDungeonTier.floorInfo.CurrentFloor);
    }
    bool OnStartFloor
    {
        get { return GameManager.Instance.CurrentDungeonTier.floorInfo.OnStartFloor; }
    }
    bool OnBossFloor
    {
        // A boss floor needs both spawnBoss and being on the tier's final floor. Without
        // spawnBoss, the final floor is a standard floor.
        get { return spawnBoss && GameManager.Instance.CurrentDungeonTier.floorInfo.OnFinalFloor; }
    }
    void SetAmbientLightColor(Color color)
    {
        RenderSettings.ambientLight = color;
    }
    Color GetElementAmbientLightColor(Element element)
    {
        // Returns the first entry matching the element, or white when none matches.
        foreach (ElementColor elementColor in elementAmbientLightColors)
            if (elementColor.element == element)
                return elementColor.color;
        return Color.white;
    }
    void SetElement(Element element)
    {
        // Passes the tier's element to the grid generator and the two element-aware spawners.
        // TrySpawnStorm later reads it back from gridGenerator.
        gridGenerator.element = element;
        effectZoneSpawner.element = element;
        beamEmitterSpawner.element = element;
    }
    IEnumerator BossMechanics()
    {
        foodRiftMechanics = StartCoroutine(SpawnFoodRifts());
        // Beam emitters are aimed between the boss and the player.
        beamEmitterSpawner.SetTargetTransforms(enemySpawner.Boss.transform, player.transform);
        // Both position lists are captured once, from the boss floor's grid as it is when the boss
        // is spawned.
        airBlockPositions = gridGenerator.GetBlockPositions(new BlockType[] { BlockType.Air }, false);
        effectZonePotentialPositions = gridGenerator.GetGroundBlockPositions();
        while (true)
        {
            // Waits a random interval drawn from mechanicFrequency, and checks BossAlive only
            // after that wait.
            yield return new WaitForSeconds(bossParameters.mechanicFrequency.Next());
            if (BossAlive)
            {
                // The boss channels for the whole attack, because each mechanic is yielded as a
                // nested routine and runs to completion first.
                enemySpawner.Boss.SetChanneling(true);
                switch (GetBossMechanic())
                {
                    case BossMechanic.ThrowBombs: yield return ThrowBombs(); break;
                    case BossMechanic.SpawnEffectZones: yield return SpawnEffectZones(); break;
                    case BossMechanic.SpawnBeamEmitters: yield return SpawnBeamEmitters(); break;
                }
                enemySpawner.Boss.SetChanneling(false);
            }
        }
    }
    BossMechanic GetBossMechanic()
    {
        List<BossMechanic> bossMechanics = new List<BossMechanic>();
        foreach (LevelBossMechanic levelBossMechanic in bossParameters.mechanicMinLevels)
            if (levelBossMechanic.level <= level)
                bossMechanics.Add(levelBossMechanic.bossMechanic);
        // Chooses among the mechanics unlocked at this level. If none are unlocked, it falls back
        // to SpawnEffectZones.
        return bossMechanics.Count > 0 ? bossMechanics[random.Next(0, bossMechanics.Count)] : BossMechanic.SpawnEffectZones;
    }
    IEnumerator SpawnFoodRifts()
    {
        while (true)
        {
            // Runs for as long as the boss floor lasts, at a fixed interval. BossKilled is the
            // only place it is stopped.
            yield return new WaitForSeconds(bossParameters.foodRiftSpawnFrequency);
            // Rifts are created without a parent, so Clear does not remove them.
            FoodRift foodRift = Instantiate(bossParameters.foodRift, GetFoodRiftPosition(), Quaternion.identity);
            foodRift.SetLevel(level);
        }
    }
    Vector3 GetFoodRiftPosition()
    {
        // Shared by food rifts and beam emitters. Both pick a random cached air position.
        return airBlockPositions[random.Next(0, airBlockPositions.Count)];
    }
    IEnumerator ThrowBombs()
    {
        Debug.Log("Throw bombs");
        int spawnCount = bossParameters.bombSpawnCount.Next(level);
        for (int i = 0; i < spawnCount; i++)
        {
            // Stops the volley early once the boss dies or is gone.
            if (!BossAlive)
                break;
            yield return bombSpawner.SpawnMultiple(GetBombSize(), enemySpawner.Boss.transform);
            yield return new WaitForSeconds(bossParameters.bombSpawnDelay);
        }
    }
    BombSize GetBombSize()
    {
        // Collects the bomb sizes whose listed level is still above the current level and passes
        // that list and 5 to EnumHelper.RandomValue.
        return EnumHelper.RandomValue<BombSize>(bossParameters.bombSizeMinLevels.Where(bombSizeMinLevel => level < bombSizeMinLevel.level).Select(bombSizeMinLevel => bombSizeMinLevel.bombSize).ToList(), 5);
    }
    IEnumerator SpawnEffectZones()
    {
        Debug.Log("Spawn Effect Zones");

        int spawnCount = bossParameters.effectZoneSpawnCount.Next(level);

        // Against a final-boss element, each round switches the effect-zone element to a random
        // standard element, which stays set until the next round.
        if (GameManager.Instance.CurrentDungeonTier.element.IsFinalBoss())
            effectZoneSpawner.element = ElementExtensionMethods.RandomStandardElement(random);
        for (int i = 0; i < spawnCount; i++)
        {
            effectZoneSpawner.Spawn(GetEffectZonePosition());
            yield return new WaitForSeconds(bossParameters.effectZoneSpawnFrequency);
        }
    }
    Vector2 GetEffectZonePosition()
    {
        // Leads the player by one unit of velocity. For example, a player at (10, 5) with velocity
        // (3, 0) targets (13, 5).
        Vector2 targetPosition = (Vector2)player.transform.position + player.GetVelocity();
        // Picks the cached ground position nearest to the target that has no effect zone yet. If
        // every position is taken, it falls back to the raw target.
        foreach (var potentialPosition in effectZonePotentialPositions.OrderBy(potentialPosition => Vector3.Distance(targetPosition, potentialPosition)))
            if (!effectZoneSpawner.PositionIsOccupied(potentialPosition))
                return potentialPosition;
        return targetPosition; 
    }
    IEnumerator SpawnBeamEmitters()
    {
        Debug.Log("Spawn Beam Emitters");
        int spawnCount = bossParameters.beamEmitterSpawnCount.Next(level);
        for (int i = 0; i < spawnCount; i++)
        {
            if (!BossAlive)
                break;
            beamEmitterSpawner.Spawn(level, GetFoodRiftPosition());
            yield return new WaitForSeconds(bossParameters.beamEmitterSpawnDelay);
        }
    }
    bool BossAlive { get { return enemySpawner.Boss != null && enemySpawner.Boss.Alive; } }
    void TrySpawnStorm(DungeonSpawnParameters dungeonSpawnParameters)
    {
        // Stops the previous floor's delayed storm spawn, since Generate runs once per floor.
        if (stormMechanics != null)
            StopCoroutine(stormMechanics);
        if (spawnStorm && level >= stormCircleMinLevel && dungeonSpawnParameters != null)
        {
            storm.SetActive(true);
            storm.SetSize(gridGenerator.parameters.columns, gridGenerator.parameters.rows);
            storm.SetElement(gridGenerator.element);
            storm.SetCircleSize(dungeonSpawnParameters.stormSize);
            // The storm circle centres on the exit door, and the vortex sits on the start door.
            storm.SetCirclePosition(exitDoor.transform.position);
            storm.SetVortexPosition(startDoor.transform.position);
            storm.SetVortexActive(level >= stormVortexMinLevel);
            storm.ResetVortex();

            // The storm appears after stormSpawnDelay, with a warning shown 5 seconds before it
            // does.
            stormMechanics = StartCoroutine(SpawnStorm(dungeonSpawnParameters.stormSpawnDelay, 5f));
        }
        else
            storm.SetActive(false);
    }

    IEnumerator SpawnStorm(float delay, float warningTime)
    {
        // The storm stays hidden during the delay. With a delay of 30, the warning shows at 25
        // seconds and the storm activates at 30.
        storm.SetActive(false);
        if (spawnStorm)
        {
            yield return new WaitForSeconds(delay - warningTime);
            Notification.Instance.Show("Storm Incoming... Run!");
            yield return new WaitForSeconds(warningTime);
            AudioSourceManager.Instance.PlayOneShot(storm.spawnSound);
            storm.SetActive(true);
        }
    }
}
