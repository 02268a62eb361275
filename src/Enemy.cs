using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A spawned enemy. It idles while the player is out of reach, then chases along grid paths and
/// attacks in range; on death it credits quests, the journal and the player's experience, and
/// drops loot.
/// </summary>
public class Enemy : Character
{
    /// <summary>
    /// Below this level only the intro archetypes spawn, and floors use the minimum enemy count.
    /// </summary>
    public const int IntroLevels = 5;

    public EnemyArchtype archtype;
    public EnemyMovementType enemyMovementType;
    public EnemyActiveBehavior activeBehavior;
    public RandomCooldown idleCooldown;
    public float aggroRange;
    public float meleeRange;
    public float projectileRange;
    public Cooldown pathCooldown;
    public float pathTolerance;

    [Tooltip("Scalar of a low archetype value; average is 1")]
    public float lowValueScalar;
    [Tooltip("Scalar of a high archetype value; average is 1")]
    public float highValueScalar;
    public float eliteScalar;
    public float bossScalar;
    public float experiencePerLevel;
    [Tooltip("Chance that a regular enemy drops items as well as coins")]
    public float itemSpawnChance;

    Player player;
    EnemyState state;
    EnemyClass enemyClass;
    List<Vector2> path = new List<Vector2>();
    float classScalar = 1f;
    float healthScalar = 1f;
    float damageDealtScalar = 1f;

    protected override void Awake()
    {
        base.Awake();

        player = FindObjectOfType<Player>();
    }

    protected override void Update()
    {
        base.Update();

        if (Alive)
        {
            switch (state)
            {
                case EnemyState.Active:
                    Idle();
                    break;
                case EnemyState.Chase:
                    Chase();
                    break;
            }
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Moves on the inputs the behaviour set, as the player moves on its own; without input
        // (aggro off or channeling) the enemy stays put.
        if (Alive && receiveInput)
        {
            if (movement.verticalInput != Direction.None)
                TryMove(movement.verticalInput);

            if (movement.horizontalInput != Direction.None)
                TryMove(movement.horizontalInput);
        }
    }

    /// <summary>
    /// Runs right after Instantiate, when Awake has already set health and damage for the prefab
    /// level, so both are computed again for this level, archetype and class.
    /// </summary>
    public void Initialize(int level, EnemyDescriptor descriptor, EnemyClass enemyClass, CharacterBodyParts bodyParts)
    {
        this.level = level;
        this.enemyClass = enemyClass;
        archtype = descriptor.archtype;
        // Anything other than Walker flies and anything other than Melee shoots, as the journal
        // shows them.
        enemyMovementType = descriptor.movementType == EnemyType.Walker ? EnemyMovementType.Walker : EnemyMovementType.Flyer;
        combat.basicAbilityType = descriptor.abilityType == EnemyAttackType.Melee ? AbilityType.Melee : AbilityType.Projectile;

        // Elites and bosses scale health, damage and experience on top of the archetype.
        classScalar = GetClassScalar(enemyClass);
        healthScalar = GetValueScalar(descriptor.health) * classScalar;
        damageDealtScalar = GetValueScalar(descriptor.damageDealt) * classScalar;
        // Damage received is set through armor, the fraction of each hit taken off: a scalar of 0.5
        // gives armor 0.5 and a scalar of 1.5 gives armor -0.5.
        attributes.armor = Mathf.RoundToInt((1f - GetValueScalar(descriptor.damageRecieved)) * Attributes.maxAttributeValue);
        combat.basicAbilityCooldown.duration /= GetValueScalar(descriptor.abilitySpeed);
        movement.SpeedScalar = GetValueScalar(descriptor.movementSpeed);

        if (enemyMovementType == EnemyMovementType.Flyer)
            EnableGravity(false);

        body.SetBody(bodyParts);
        if (bodyParts != null)
        {
            onHitDebris = bodyParts.onHitDebris;
            deathDebris = bodyParts.deathDebris;
        }

        if (activeBehavior == EnemyActiveBehavior.Random)
            activeBehavior = (EnemyActiveBehavior)Random.Range(0, (int)EnemyActiveBehavior.Random);

        // This also recomputes the ability damage.
        SetAbilities(descriptor.abilities);
        InitializeHealth();
    }

    protected override int BaseHealth => Mathf.RoundToInt(base.BaseHealth * healthScalar);

    protected override int BaseAbilityDamage => Mathf.Max(CharacterCombat.minAbilityValue, Mathf.RoundToInt(base.BaseAbilityDamage * damageDealtScalar));

    int Experience => Mathf.RoundToInt(level * experiencePerLevel * classScalar);

    float AttackRange => combat.basicAbilityType == AbilityType.Projectile ? projectileRange : meleeRange;

    float PlayerDistance => Vector2.Distance(Position, player.Position);

    /// <summary>
    /// Without aggro the enemy is inactive and takes no input; with aggro it idles until the player
    /// comes within aggroRange or hits it.
    /// </summary>
    public void EnableAggro(bool aggro)
    {
        ReceiveInput(aggro);

        if (!aggro)
            state = EnemyState.Inactive;
        else if (state == EnemyState.Inactive)
            state = EnemyState.Active;
    }

    /// <summary>
    /// While channeling the enemy takes no input, so it neither moves nor attacks.
    /// </summary>
    public void SetChanneling(bool channeling)
    {
        if (Alive)
        {
            ReceiveInput(!channeling);
            animator.SetBool("Channeling", channeling);
            if (channeling)
                state = EnemyState.Channel;
            else
                state = movement.fleeing ? EnemyState.Flee : EnemyState.Chase;
        }
    }

    public override void EnterCombat()
    {
        base.EnterCombat();

        // A hit wakes an idle enemy.
        if (state == EnemyState.Active)
            state = EnemyState.Chase;
    }

    void Idle()
    {
        if (PlayerDistance <= aggroRange)
        {
            state = EnemyState.Chase;
            return;
        }

        idleCooldown.Update();
        switch (activeBehavior)
        {
            case EnemyActiveBehavior.Stand:
                // The stand behaviours are animator triggers of the same name.
                if (idleCooldown.IsComplete)
                {
                    animator.SetTrigger(EnumHelper.RandomValue<EnemyActiveStandBehavior>().ToString());
                    idleCooldown.Trigger();
                }
                break;
            case EnemyActiveBehavior.Patrol:
                if (movement.horizontalInput == Direction.None)
                    movement.horizontalInput = body.facingDirection;
                else if (Blocked(movement.horizontalInput))
                    movement.horizontalInput = movement.horizontalInput.Opposite();
                break;
            case EnemyActiveBehavior.Wander:
                if (idleCooldown.IsComplete)
                {
                    movement.horizontalInput = Axis.Horizontal.GetRandomDirection();
                    if (enemyMovementType == EnemyMovementType.Flyer)
                        movement.verticalInput = Axis.Vertical.GetRandomDirection();
                    idleCooldown.Trigger();
                }
                break;
        }

        FaceDirection(movement.horizontalInput);
    }

    /// <summary>
    /// Walls turn every enemy around; ledges turn only walkers.
    /// </summary>
    bool Blocked(Direction direction)
    {
        var wall = direction == Direction.Left ? movement.besideWallLeft : movement.besideWallRight;
        var edge = direction == Direction.Left ? movement.besideEdgeLeft : movement.besideEdgeRight;
        return wall || (edge && enemyMovementType == EnemyMovementType.Walker);
    }

    void Chase()
    {
        LookAtPosition(player.Position);
        aimVector = lookVector;

        if (PlayerDistance <= AttackRange)
        {
            // Stops to attack: this clears both inputs and the horizontal speed.
            TryMove(Direction.None);
            Attack();
        }
        else
        {
            Steer();
        }
    }

    /// <summary>
    /// The path is refreshed each time pathCooldown completes. The enemy heads for the first path
    /// cell it has not reached yet, or straight for the player when there is no path.
    /// </summary>
    void Steer()
    {
        pathCooldown.Update();
        if (pathCooldown.IsComplete)
        {
            path = GetPath(player.Position);
            pathCooldown.Trigger();
        }

        while (path.Count > 0 && Vector2.Distance(Position, path[0]) <= pathTolerance)
            path.RemoveAt(0);

        var target = path.Count > 0 ? path[0] : (Vector2)player.Position;
        var offset = target - (Vector2)Position;
        movement.horizontalInput = GetSteerDirection(offset.x, Axis.Horizontal);
        var verticalDirection = GetSteerDirection(offset.y, Axis.Vertical);

        // Flyers move up and down freely. Walkers jump toward a cell above and press down toward
        // one below, which drops through platforms.
        if (enemyMovementType == EnemyMovementType.Flyer)
        {
            movement.verticalInput = verticalDirection;
        }
        else
        {
            movement.verticalInput = verticalDirection == Direction.Down ? Direction.Down : Direction.None;
            if (verticalDirection == Direction.Up)
                InputJump();
        }
    }

    Direction GetSteerDirection(float offset, Axis axis)
    {
        if (offset < -pathTolerance)
            return axis.GetDirections().negativeDirection;
        else if (offset > pathTolerance)
            return axis.GetDirections().positiveDirection;

        return Direction.None;
    }

    /// <summary>
    /// The first ready ability of the archetype goes first; otherwise the basic attack.
    /// </summary>
    void Attack()
    {
        foreach (var ability in abilities)
        {
            if (ability != null && ability.IsReady)
            {
                StartCoroutine(TryUseAbility(ability));
                return;
            }
        }

        TryUseBasicAbility();
    }

    protected override void StartFlee()
    {
        base.StartFlee();

        if (state == EnemyState.Active || state == EnemyState.Chase)
            state = EnemyState.Flee;
    }

    protected override void StopFlee()
    {
        base.StopFlee();

        if (state == EnemyState.Flee)
            state = EnemyState.Chase;
    }

    /// <summary>
    /// Turns the enemy against its own side, and back again when the effect ends.
    /// </summary>
    public override void SwitchFactions()
    {
        faction = faction == Faction.Good ? Faction.Evil : Faction.Good;
    }

    protected override IEnumerator Death()
    {
        state = EnemyState.Dead;
        StartCoroutine(base.Death());

        Quests.Instance.TriggerQuestEvent(QuestEventType.EnemyElimination, this);
        Journal.Instance.TriggerJournalEvent(JournalCategoryType.Enemy, this);
        ItemSpawner.Instance.Spawn(level, transform.position, GetItemSpawnType());
        SpawnExperienceCombatText(player.GainExperience(Experience));

        // The body stays for deathDelay before it is removed.
        yield return new WaitForSeconds(deathDelay);
        Destroy(gameObject);
    }

    /// <summary>
    /// Elites and bosses always drop their own loot; a regular enemy drops items on a successful
    /// itemSpawnChance roll, and only coins otherwise.
    /// </summary>
    ItemSpawnType GetItemSpawnType()
    {
        switch (enemyClass)
        {
            case EnemyClass.Elite:
                return ItemSpawnType.EnemyElite;
            case EnemyClass.Boss:
                return ItemSpawnType.EnemyBoss;
            default:
                return Random.value <= itemSpawnChance ? ItemSpawnType.Enemy : ItemSpawnType.EnemyCoin;
        }
    }

    float GetClassScalar(EnemyClass enemyClass)
    {
        switch (enemyClass)
        {
            case EnemyClass.Elite:
                return eliteScalar;
            case EnemyClass.Boss:
                return bossScalar;
            default:
                return 1f;
        }
    }

    float GetValueScalar(EnemyArchtypeValue value)
    {
        switch (value)
        {
            case EnemyArchtypeValue.low:
                return lowValueScalar;
            case EnemyArchtypeValue.high:
                return highValueScalar;
            default:
                return 1f;
        }
    }
}
