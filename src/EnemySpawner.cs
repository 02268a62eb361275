using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns enemies of the archetypes refreshed for a level as children, and keeps track of them and
/// of the boss so a combat zone can place, wake and count them.
/// </summary>
public class EnemySpawner : Spawner
{
    public Enemy enemyObject;
    public EnemyDescriptor[] enemyDescriptors;
    /// <summary>
    /// Species body templates, each named after its EnemyName.
    /// </summary>
    public CharacterBodyParts[] enemyBodyParts;

    private List<EnemyDescriptor> enemyArchtypes = new List<EnemyDescriptor>();
    private List<Enemy> enemies = new List<Enemy>();
    private List<Enemy> unplacedEnemies = new List<Enemy>();
    private Enemy boss;
    // On until a zone turns it off; the arena never does.
    private bool aggro = true;

    /// <summary>
    /// Reads as null once the boss is destroyed or the spawner cleared.
    /// </summary>
    public Enemy Boss
    {
        get { return boss; }
    }

    /// <summary>
    /// Dead enemies waiting out their death delay are not counted.
    /// </summary>
    public int EnemyCount
    {
        get { return LivingEnemies.Count; }
    }

    public override float GetAverageSpawnValue(int level)
    {
        return 0;
    }

    public override void Clear()
    {
        base.Clear();
        // Destroy is deferred to the end of the frame, so the enemies and the boss are forgotten at
        // once; a new floor may spawn in the same frame.
        enemies.Clear();
        unplacedEnemies.Clear();
        boss = null;
    }

    protected override void SpawnSingle(int level, Vector2 position)
    {
        Spawn(level, position, EnemyClass.Regular);
    }

    public void Spawn(int level, Vector2 position, EnemyClass enemyClass)
    {
        EnemyDescriptor descriptor = enemyArchtypes[random.Next(0, enemyArchtypes.Count)];
        Enemy enemy = Instantiate(enemyObject, position, Quaternion.identity, transform);
        enemy.Initialize(level, descriptor, enemyClass, GetBodyParts(descriptor.archtype));
        enemy.EnableAggro(aggro);
        enemies.Add(enemy);
        unplacedEnemies.Add(enemy);

        if (enemyClass == EnemyClass.Boss)
        {
            boss = enemy;
        }
    }

    /// <summary>
    /// Below the intro levels only the plain movement and attack profiles spawn; from there on the
    /// stat archetypes replace them.
    /// </summary>
    public void RefreshEnemyArchtypes(int level)
    {
        bool introLevel = level < Enemy.IntroLevels;
        enemyArchtypes = new List<EnemyDescriptor>();
        foreach (EnemyDescriptor descriptor in enemyDescriptors)
        {
            if (IsIntroArchtype(descriptor.archtype) == introLevel)
            {
                enemyArchtypes.Add(descriptor);
            }
        }
    }

    /// <summary>
    /// Applies to every living enemy and to the enemies spawned after.
    /// </summary>
    public void EnableAggro(bool enable)
    {
        aggro = enable;
        foreach (Enemy enemy in LivingEnemies)
        {
            enemy.EnableAggro(enable);
        }
    }

    /// <summary>
    /// Moves the enemies spawned since the last call onto random cells, flyers into the air and
    /// walkers onto the ground, and removes the used cells from the lists.
    /// </summary>
    public void SetEnemyPositions(List<Vector3> airPositions, List<Vector3> groundPositions)
    {
        foreach (Enemy enemy in unplacedEnemies)
        {
            List<Vector3> positions = enemy.enemyMovementType == EnemyMovementType.Flyer ? airPositions : groundPositions;
            // An enemy left without a free cell stays where it spawned.
            if (positions.Count > 0)
            {
                int randomIndex = random.Next(0, positions.Count);
                enemy.transform.position = positions[randomIndex];
                positions.RemoveAt(randomIndex);
            }
        }

        unplacedEnemies.Clear();
    }

    public List<Vector3> GetEnemyPositions()
    {
        List<Vector3> positions = new List<Vector3>();
        foreach (Enemy enemy in LivingEnemies)
        {
            positions.Add(enemy.transform.position);
        }

        return positions;
    }

    private List<Enemy> LivingEnemies
    {
        // Destroyed enemies read as null.
        get { return enemies.FindAll(enemy => enemy != null && enemy.Alive); }
    }

    private CharacterBodyParts GetBodyParts(EnemyArchtype archtype)
    {
        string enemyName = archtype.ToEnemyName().ToString();
        foreach (CharacterBodyParts bodyParts in enemyBodyParts)
        {
            if (bodyParts.name == enemyName)
            {
                return bodyParts;
            }
        }

        // A species without a template keeps the prefab's body.
        return null;
    }

    private static bool IsIntroArchtype(EnemyArchtype archtype)
    {
        return archtype == EnemyArchtype.MeleeWalker
            || archtype == EnemyArchtype.MeleeFlyer
            || archtype == EnemyArchtype.ProjectileWalker
            || archtype == EnemyArchtype.ProjectileFlyer;
    }
}
