/*
 * Drives the player character on top of the shared Character base: it reads keyboard, mouse and
 * button input each frame, builds the main-hand and off-hand basic attacks from equipped weapons
 * and their gems, and tracks coins, experience, levels and achievement unlocks. Awake caches the
 * scene's inventory, equipment, ability bar and progress wheel and subscribes to equipment
 * changes; after that, equipment changes, level-ups and memory-card loads each rebuild the basic
 * abilities. Input is read in Update and applied as movement in FixedUpdate. Coin and level
 * changes reach listeners through the two event handlers, and the rest of the game reaches
 * inventory and equipment through thin wrapper methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Player : Character
{
    public string playerName;
    Inventory inventory;
    PlayerEquipment equipment;
    Wardrobe wardrobe;
    ProgressWheel progressWheel;

    /// <summary>
    /// Friction is documented as a value between 0 and 1.
    /// </summary>
    [Tooltip("Friction value between 0 and 1")]
    public float friction;
    /// <summary>
    /// Screen-space distance the mouse must move in one frame to count as active again.
    /// </summary>
    public float ignoreMouseDistance;
    /// <summary>
    /// While this cooldown is running, the mouse counts as recently used; once it completes, the
    /// mouse counts as idle.
    /// </summary>
    public Cooldown ignoreMouseCooldown;
    Vector3 lastMousePosition;

    public float itemDropForce;
    public RandomFloatRange itemDropTorque;

    public int coins;
    public int currentExperience;
    public const int numberOfEquipmentSlots = 8;
    public float experienceLevelFactor;
    public GameObject levelUpEffect;
    public PlayerSounds playerSounds;
    public AchievementUnlock[] achievementUnlocks;

    public WeaponGemEffect[] weaponGemEffects;

    /// <summary>
    /// Both hand abilities are rebuilt by UpdateBasicAbility. The off-hand one is null when the
    /// main-hand weapon takes the whole attack.
    /// </summary>
    Ability mainHandAbility;
    Ability offHandAbility;

    AbilityBar abilityBar;

    CoinsChangedEventHandler coinsChanged;
    LevelChangedEventHandler levelChanged;

    protected override bool UseMovementDash => false;

    /// <summary>
    /// Awake sets up state that later code depends on. The 0.5 power scalars are set on the
    /// templates that GetWeaponAbility clones, and each weapon clone overwrites them. The equipment
    /// subscription and gem-effect initialization must happen before the first call to
    /// UpdateBasicAbility in Start.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        inventory = FindObjectOfType<Inventory>();
        equipment = FindObjectOfType<PlayerEquipment>();
        wardrobe = GetComponent<Wardrobe>();
        progressWheel = FindObjectOfType<ProgressWheel>();
        abilityBar = FindObjectOfType<AbilityBar>();

        combat.basicMeleeAbility.powerScalar = 0.5f;
        combat.basicProjectileAbility.powerScalar = 0.5f;
        equipment.equipmentChanged += EquipmentChanged;

        InitializeWeaponGemEffects();
    }

    /// <summary>
    /// The player starts with input disabled until ReceiveInput(true) is called. The basic
    /// abilities are built here, after Awake has found the equipment.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        ReceiveInput(false);
        UpdateBasicAbility();
        SetAbilities(abilities);
    }

    protected override void Update()
    {
        base.Update();

        if (Alive)
        {
            TryLookAtMousePosition();
            // Fear blocks all input, including aim, movement, jump, dash and attacks.
            if (receiveInput && !effects.Feared)
            {
                // Input
                aimVector = lookVector;
                // Directions are only stored here. FixedUpdate turns them into movement, so the
                // physics step runs even on frames without input.
                movement.horizontalInput = GetInputDirection(Axis.Horizontal);
                movement.verticalInput = GetInputDirection(Axis.Vertical);

                if (Input.GetButtonDown("Jump"))
                    InputJump();

                if (Input.GetButtonDown("Dash"))
                    TryDash();

                // Holding the pointer on empty canvas space attacks repeatedly. The cooldown
                // checked in TryUseBasicAbility limits how often.
                if (CanvasEmptySpace.Instance.PointerHeldDown)
                    TryUseBasicAbility();
            }

            // Health Warning
            HealthWarning.Instance.SetHealthPercent(HealthPercent);

            // Update attributes
            wardrobe.SetEffectDirection(body.facingDirection);
            UpdateItemSpawnerLuckChance();
        }
    }
    /// <summary>
    /// Vertical input is applied before horizontal input, and both can apply in the same step.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (Alive)
        {
            // Move based on input
            if (movement.verticalInput != Direction.None)
                TryMove(movement.verticalInput);

            if (movement.horizontalInput != Direction.None)
                TryMove(movement.horizontalInput);
        } 

    }

    /// <summary>
    /// Any mouse jump larger than ignoreMouseDistance restarts the cooldown. The second
    /// LookAtPosition argument is true once the mouse has been still long enough for the cooldown
    /// to finish, or whenever input is off or the player is feared. The third argument needs input
    /// on and an unpaused game (timeScale not zero).
    /// </summary>
    void TryLookAtMousePosition()
    {
        ignoreMouseCooldown.Update(1f);
        if (Vector3.Distance(lastMousePosition, Mouse.GetScreenPosition()) > ignoreMouseDistance)
            ignoreMouseCooldown.Trigger();

        lastMousePosition = Mouse.GetScreenPosition();

        LookAtPosition(
            Mouse.GetPosition(),
            (ignoreMouseCooldown.HasDuration && ignoreMouseCooldown.IsComplete) || !receiveInput || effects.Feared,
            receiveInput && Time.timeScale != 0);
    }

    /// <summary>
    /// A direction is returned only when the axis button is held and the axis value is non-zero.
    /// For example, a Horizontal value of -0.3 with the button held gives the negative direction,
    /// while 0 gives None. Axis names come from ToString, so they must match the input manager's
    /// axis and button names.
    /// </summary>
    Direction GetInputDirection(Axis axis)
    {
        var axisInput = Input.GetAxis(axis.ToString());
        var buttonDown = Input.GetButton(axis.ToString());
        var axisDirections = axis.GetDirections();

        if (buttonDown)
        {
            if (axisInput < 0)
                return axisDirections.negativeDirection;
            else if (axisInput > 0)
                return axisDirections.positiveDirection;
        }

        return Direction.None;
    }

    /// <summary>
    /// Coins and food are used up at once and are never stored. Every other item type must fit in
    /// the inventory, or the pickup fails.
    /// </summary>
    public bool TryPickUpItem(Item item)
    {
        switch (item.itemType)
        {
            case ItemType.Coin: 
                return TryPickUp<Coin>(item, CollectCoin);            
            case ItemType.Food:
                return TryPickUp<Food>(item, EatFood);
            default:
                return inventory.TryInsertItem(item);
        }
    }

    /// <summary>
    /// The collection notification is shown only when the type check succeeds and the action has
    /// run.
    /// </summary>
    bool TryPickUp<T>(Item item, System.Action<T> pickUpAction) where T : Item
    {
        if (IsType<T>(item))
        {
            pickUpAction((T)item);
            ItemCollection.Instance.AddItemCollectionNotification(item);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares the enum name with the type's name, ignoring case, so ItemType.Coin matches the
    /// Coin class only while that class's full name is just "Coin".
    /// </summary>
    bool IsType<T>(Item item) where T : Item => item.itemType.ToString().Equals(typeof(T).ToString(), System.StringComparison.InvariantCultureIgnoreCase);

    void CollectCoin(Coin coin) => CollectCoin(coin.StackValue);

    void EatFood(Food food) => ApplyAbilityEffect(food.abilityEffect);

    public void CollectCoin(int value = 1)
    {
        // When the sum would reach int.MaxValue, the coins are dropped and no change event is
        // raised.
        if (coins + value < int.MaxValue)
        {
            coins += value;
            CoinsChanged();
        }
    }

    /// <summary>
    /// An unaffordable amount changes nothing and only logs a message.
    /// </summary>
    public void SpendCoin(int value)
    {
        if (CanAfford(value))
        {
            coins -= value;
            CoinsChanged();
            Debug.Log($"Spent {value} coins ({coins})");
        }
        else
        {
            Debug.Log($"Not enough coins {value} ({coins})");
        }
    }

    public bool CanAfford(int value) => coins >= value;

    /// <summary>
    /// A null upgrade is never affordable. Otherwise both the level requirement and the coin cost
    /// must be met.
    /// </summary>
    public bool CanUpgrade(UpgradeInfo upgrade) => upgrade != null && upgrade.requiredLevel <= level && CanAfford(upgrade.requiredCoins);

    public void UpgradeInventory(UpgradeInfo upgrade) => inventory.Upgrade(upgrade);

    public int GetInventoryStackCount(Item item) => inventory.GetStackCount(item);

    public bool InventoryContains(Item[] items) => inventory.Contains(items);
    public void RemoveFromInventory(Item[] items) => inventory.TryRemoveItems(items);

    public void OnInventoryChange(ItemSlotChangedEventHandler eventHandler) => inventory.OnItemSlotChanged(eventHandler);
    public void UnhookOnInventoryChange(ItemSlotChangedEventHandler eventHandler) => inventory.UnhookOnItemSlotChanged(eventHandler);

    /// <summary>
    /// Attacking restarts the mouse-idle cooldown, so the player keeps facing the mouse during an
    /// attack.
    /// </summary>
    protected override void TryUseBasicAbility()
    {
        if (receiveInput && CanUseBasicAbility())
        {
            StartCoroutine(UseBasicAbility());
            combat.basicAbilityCooldown.Trigger();
            ignoreMouseCooldown.Trigger();
        }
    }

    /// <summary>
    /// Timing for one swing: the main hand fires after half a quarter-speed delay, and the off hand
    /// starts after two quarters. With a QuarterAbilitySpeed of 0.2, the main hand fires 0.1 s in,
    /// the off hand is started at 0.4 s and fires around 0.5 s, and the coroutine ends at 0.6 s.
    /// </summary>
    IEnumerator UseBasicAbility()
    {
        attackOffHand = false;
        var swingDelay = QuarterAbilitySpeed;
        var halfSwingDelay = swingDelay / 2;

        StartCoroutine(TryUseAbility(mainHandAbility, halfSwingDelay));
        yield return new WaitForSeconds(swingDelay * 2);
        StartCoroutine(TryUseAbility(offHandAbility, halfSwingDelay));
        yield return new WaitForSeconds(swingDelay);
    }

    protected override void TriggerAbilityAnimation(Ability ability)
    {
        var mainHandWeapon = (Weapon)equipment.GetEquippedItem(PlayerEquipmentSlot.MainHand);
        var offHandWeapon = (Weapon)equipment.GetEquippedItem(PlayerEquipmentSlot.OffHand);

        // Animation speed scales with the current attack cooldown. With a Slow value of 1, a
        // cooldown duration of 0.5 and a speed modifier of 1, the ratio is 2, so a faster cooldown
        // plays the animation faster.
        animator.SetFloat("AttackSpeed", WeaponSpeed.Slow.GetValue() / (combat.basicAbilityCooldown.duration / effects.BasicAbilitySpeedModifier));

        // A main-hand weapon whose own slot type is MainHand plays the two-hand attack. Without
        // one, a true off-hand weapon plays the one-hand attack. Non-directional abilities fall
        // back to the base animation.
        if (mainHandWeapon != null
            && mainHandWeapon.equipmentSlot == EquipmentSlot.MainHand
            && ability.type.IsDirectional())
        {
            animator.SetTrigger("AttackTwoHand");
        }
        else if (offHandWeapon != null
            && offHandWeapon.equipmentSlot == EquipmentSlot.OffHand
            && ability.type.IsDirectional())
        {
            animator.SetTrigger("AttackOneHand");
        }
        else
        {
            base.TriggerAbilityAnimation(ability);
        }
    }

    protected override void OnStartSlam() => ignoreMouseCooldown.Reset(0);

    protected override void CannotUseAbility() => Warning.Instance.ShowMessage(WarningType.CantDoThat);

    protected override void CannotStartDash() => Warning.Instance.ShowMessage(WarningType.MustLandFirst);

    /// <summary>
    /// The base death coroutine runs alongside this one and is not awaited. Only the defeat overlay
    /// is waited for.
    /// </summary>
    protected override IEnumerator Death()
    {
        StartCoroutine(base.Death());
        CameraController.Instance.Zoom(ZoomLevel.CloseUp);
        yield return StartCoroutine(DefeatOverlay.Instance.WaitForSetOpen());
    }

    /// <summary>
    /// The death debris prefab must be a PlayerDebrisSpawner, or the cast fails. It scatters the
    /// currently equipped items.
    /// </summary>
    protected override DebrisSpawnerBase GetDeathDebris()
    {
        var debris = Instantiate(deathDebris, transform.position, Quaternion.identity);
        ((PlayerDebrisSpawner)debris).SetEquipment(equipment.GetItems().ToList());
        return debris;
    }

    /// <summary>
    /// The main hand must be rebuilt before the off hand, because the off-hand pass can merge its
    /// gem effects into mainHandAbility. A main-hand weapon with slot type MainHand discards the
    /// off-hand ability, which matches GetBasicAbilityCooldown using only the main-hand speed in
    /// that case.
    /// </summary>
    void UpdateBasicAbility()
    {
        combat.basicAbilityCooldown = GetBasicAbilityCooldown();
        UpdateBasicAbility(PlayerEquipmentSlot.MainHand, ref mainHandAbility);
        UpdateBasicAbility(PlayerEquipmentSlot.OffHand, ref offHandAbility);

       var mainHandWeapon = equipment.GetEquippedItem(PlayerEquipmentSlot.MainHand);
        if (mainHandWeapon != null && mainHandWeapon.equipmentSlot == EquipmentSlot.MainHand)
        {
            Destroy(offHandAbility.gameObject);
            offHandAbility = null;
        }
    }

    /// <summary>
    /// The ability is passed by ref. When the main hand is updated, ability and mainHandAbility are
    /// the same field, so the merge at the end is skipped for it. The old ability object is
    /// destroyed first, so each rebuild replaces it rather than stacking a second one.
    /// </summary>
    void UpdateBasicAbility(PlayerEquipmentSlot equipmentSlot, ref Ability ability)
    {
        // Destroy the old ability
        if (ability != null)
            Destroy(ability.gameObject);

        var weapon = (Weapon)equipment.GetEquippedItem(equipmentSlot);
        var weaponGemEffects = GetGemEffects(weapon);

        ability = GetWeaponAbility(weapon);
        wardrobe.AddWeaponEffect(equipmentSlot, weapon, weaponGemEffects.GetWeaponEffects());

        // Add gem effects
        if (ability != null)
            ability.effects = weaponGemEffects.GetAbilityEffects();

        // Combine offhand effects into mainhand ability
        if (mainHandAbility != null && ability != mainHandAbility && weapon != null && (weapon.equipmentSlot == EquipmentSlot.MainHand || weapon.attackType == WeaponAttackType.None))
            mainHandAbility.effects.AddRange(weaponGemEffects.GetAbilityEffects());
    }

    /// <summary>
    /// No weapon gives the unarmed basic ability, and a weapon whose attack type is None gives no
    /// ability. Damage worked example: a template value of 10, a speed scalar of 1.5 and 4 weapon
    /// damage give 10 × 1.5 + 4 = 19.
    /// </summary>
    Ability GetWeaponAbility(Weapon weapon)
    {
        if (weapon == null)
            return Instantiate(combat.BasicAbility, abilitiesTransform);

        Ability ability = null;

        switch (weapon.attackType)
        {
            case WeaponAttackType.Melee:
                ability = Instantiate(combat.basicMeleeAbility, abilitiesTransform);
                break;
            case WeaponAttackType.Ranged:
                ability = Instantiate(combat.basicProjectileAbility, abilitiesTransform);
                break;
            case WeaponAttackType.None:
                return null;
        }

        ability.value *= weapon.speed.GetScalar();
        ability.value += weapon.damage;
        ability.powerScalar = weapon.speed.GetValue();

        ability.SetAbilityObjectColor(weapon.GetAverageGemColor());
        ability.SetAbilityObjectScale(weapon.speed.ToAbilityObjectScale());
        ability.AbilityObjectOffset = weapon.speed.ToAbilityObjectOffset();

        return ability;
    }

    public override float BaseDamagePerSecond => base.BaseAbilityDamage * 2;

    /// <summary>
    /// A MainHand-type weapon attacks alone, so the cooldown is its speed only. Otherwise the two
    /// hands' speeds are added, and an empty hand counts as Fast. For example, speeds of 0.6 and
    /// 0.4 give a 1.0 cooldown.
    /// </summary>
    Cooldown GetBasicAbilityCooldown()
    {
        var mainHandWeapon = (Weapon)equipment.GetEquippedItem(PlayerEquipmentSlot.MainHand);
        var offHandWeapon = (Weapon)equipment.GetEquippedItem(PlayerEquipmentSlot.OffHand);

        var mainHandAbilityCooldown = mainHandWeapon != null ? mainHandWeapon.speed.GetValue() : WeaponSpeed.Fast.GetValue();
        var offHandAbilityCooldown = offHandWeapon != null ? offHandWeapon.speed.GetValue() : WeaponSpeed.Fast.GetValue();

        if (mainHandWeapon != null && mainHandWeapon.equipmentSlot == EquipmentSlot.MainHand)
        {
            return new Cooldown(mainHandAbilityCooldown, false);
        }
        else
        {
            return new Cooldown(mainHandAbilityCooldown + offHandAbilityCooldown, false);
        }
    }

    /// <summary>
    /// Empty sockets are skipped. Every gem element in use needs a matching entry in
    /// weaponGemEffects.
    /// </summary>
    WeaponGemEffectObject GetGemEffects(Weapon weapon)
    {
        WeaponGemEffectObject gemEffects = new WeaponGemEffectObject();

        if (weapon != null)
        {
            foreach (var gem in weapon.gemSockets)
            {
                if (gem != null)
                {
                    var effect = GetWeaponGemEffect(gem.element);

                    gemEffects.AddAbilityEffect(gem, effect.abilityEffect);
                    gemEffects.AddWeaponEffect(gem, effect.weaponEffect);
                }
            }
        }

        return gemEffects;
    }

    /// <summary>
    /// Returns the first entry whose element matches, or null when there is none.
    /// </summary>
    WeaponGemEffect GetWeaponGemEffect(Element element)
    {
        foreach (var gem in weaponGemEffects)
        {
            if (gem.element == element)
                return gem;
        }

        return null;
    }

    /// <summary>
    /// Integer division happens before the tier multiplier. With 100 XP needed, 100 / 3 = 33, and a
    /// tier value of 2 gives 66 before the XP modifier is applied in GainExperience.
    /// </summary>
    public void CompleteQuest(QuestTier questTier)
    {
        var xpToNextLevel = ExperienceRequiredToLevel;
        var levelDivisor = 3;
        var qualityValue = questTier.ToValue();

        var levelGain = xpToNextLevel / levelDivisor * qualityValue;

        SpawnExperienceCombatText(GainExperience(levelGain));
    }

    /// <summary>
    /// The returned value is the amount after the XP modifier, truncated, and it feeds the combat
    /// text. At the level cap, the leftover experience is clamped so it never exceeds the
    /// requirement.
    /// </summary>
    public int GainExperience(int experiencePoints)
    {
        if (level <= maxLevel)
        {
            experiencePoints = (int)(experiencePoints * effects.XpModifier);

            currentExperience += experiencePoints;

            // Experience can cover several levels at once, so this loops. The level < maxLevel check
            // stops it at the cap.
            while (currentExperience >= ExperienceRequiredToLevel && level < maxLevel)
                LevelUp();

            // This clamp leaves the experience bar full at max level.
            if (currentExperience > ExperienceRequiredToLevel)
                currentExperience = ExperienceRequiredToLevel;
        }

        return experiencePoints;
    }

    /// <summary>
    /// The requirement is subtracted before level++, so the requirement for the old level is used.
    /// For example, with a factor of 10 at level 2, 80 XP minus 40 leaves 40 at level 3, and the
    /// new requirement there is 90.
    /// </summary>
    void LevelUp()
    {
        if (level < maxLevel)
        {
            currentExperience -= ExperienceRequiredToLevel;
            level++;

            AudioSourceManager.Instance.PlaySound(playerSounds.levelUp, transform.position, 0.2f);
            AchievementStream.Instance.ShowAchievement(AchievementTier.NoTier, AchievementType.LevelUp, $"Level Up! \n Reached level {level.ToString()}");

            Instantiate(levelUpEffect, transform);

            LevelUpdate();
        }
    }

    /// <summary>
    /// Order matters here. The heal and damage update come first, then the abilities are rebuilt
    /// with the new stats, then achievements unlock, and listeners are notified last.
    /// </summary>
    void LevelUpdate()
    {
        // character will get a full heal when leveling up.
        Heal(false);
        UpdateAbilityDamage();
        UpdateBasicAbility();
        UnlockAchievements();
        LevelChanged();
    }

    void LevelChanged()
    {
        if (levelChanged != null)
            levelChanged(level);
    }

    public void OnLevelChanged(LevelChangedEventHandler e) => levelChanged += e;

    /// <summary>
    /// Only locked entries at or below the current level change, so repeated calls never show an
    /// achievement twice. With newUnlock false, used on load, entries become Unlocked with no
    /// popup.
    /// </summary>
    void UnlockAchievements(bool newUnlock = true)
    {
        foreach (var achievementUnlock in achievementUnlocks)
        {
            if (achievementUnlock.State == AchievementState.Locked && achievementUnlock.unlockLevel <= level)
            {
                achievementUnlock.State = newUnlock ? AchievementState.NewlyUnlocked : AchievementState.Unlocked;
                if (newUnlock)
                    AchievementStream.Instance.ShowAchievement(achievementUnlock.achievement);
            }
        }
    }

    /// <summary>
    /// Returns the first unlock whose achievement type matches the interactable, or null.
    /// </summary>
    AchievementUnlock GetAchievementUnlock(TownInteractable townInteractable)
    {
        foreach (var achievementUnlock in achievementUnlocks)
        {
            if (achievementUnlock.achievement.type == townInteractable.achievementType)
                return achievementUnlock;
        }

        return null;
    }

    /// <summary>
    /// Interactables without a matching unlock entry count as Locked.
    /// </summary>
    AchievementState GetAchievementState(TownInteractable townInteractable)
    {
        var achievementUnlock = GetAchievementUnlock(townInteractable);
        return achievementUnlock != null ? achievementUnlock.State : AchievementState.Locked;
    }

    /// <summary>
    /// Sets Unlocked whatever the current state is, which also clears NewlyUnlocked. Unknown
    /// interactables are ignored.
    /// </summary>
    public void SetUnlocked(TownInteractable townInteractable)
    {
        var achievementUnlock = GetAchievementUnlock(townInteractable);
        if (achievementUnlock != null)
            achievementUnlock.State = AchievementState.Unlocked;
    }

    public bool HasUnlocked(TownInteractable townInteractable) => GetAchievementState(townInteractable) == AchievementState.Unlocked;
    public bool HasNewlyUnlocked(TownInteractable townInteractable) => GetAchievementState(townInteractable) == AchievementState.NewlyUnlocked;

    /// <summary>
    /// The requirement grows with the square of the level and is truncated. For example, level 3
    /// with a factor of 10 needs 90 XP.
    /// </summary>
    public int ExperienceRequiredToLevel => (int)(level * level * experienceLevelFactor);

    public float ExperiencePercent => (float)currentExperience / ExperienceRequiredToLevel;

    public Equipment GetEquippedItem(PlayerEquipmentSlot slot) => equipment.GetEquippedItem(slot);

    public List<PlayerEquipmentSlot> GetValidPlayerEquipmentSlots(EquipmentSlot equipmentSlot) => equipment.GetValidPlayerEquipmentSlots(equipmentSlot);

    public List<PlayerEquipmentSlot> GetComparablePlayerEquipmentSlots(EquipmentSlot equipmentSlot) => equipment.GetComparablePlayerEquipmentSlots(equipmentSlot);

    /// <summary>
    /// The changed slot is ignored. Attributes, appearance and both hand abilities are all
    /// recomputed from the full equipment.
    /// </summary>
    void EquipmentChanged(PlayerEquipmentSlot slot)
    {
        attributes = equipment.GetEquipmentAttributes();
        wardrobe.UpdateEquipment(equipment);
        UpdateBasicAbility();
    }

    void CoinsChanged()
    {
        if (coinsChanged != null)
            coinsChanged(coins);
    }

    public void OnCoinsChanged(CoinsChangedEventHandler e) => coinsChanged += e;
    public void UnhookOnCoinsChanged(CoinsChangedEventHandler e) => coinsChanged -= e;

    public static bool IsMyItemCollector(Collider2D collider) => GameLayer.ItemOnly.Contains(collider.gameObject);

    /// <summary>
    /// With a strictType, the collider's exact runtime type must match; subclasses do not count.
    /// </summary>
    public static bool IsMyCollider(Collider2D collider, System.Type strictType = null) => GameTag.Player.Contains(collider.gameObject) && (strictType != null ? collider.GetType() == strictType : true);

    public static bool IsMyCollision(Collision2D collision, System.Type strictType = null) => IsMyCollider(collision.collider, strictType);

    void InitializeWeaponGemEffects()
    {
        foreach (var weaponGemEffect in weaponGemEffects)
            weaponGemEffect.Initialize();
    }

    public bool CanStartInteract => receiveInput && TryInteract;

    /// <summary>
    /// Requires an interactable spot and the Up direction held. Unlike CanStartInteract, it does
    /// not check whether input is enabled.
    /// </summary>
    public bool TryInteract => movement.CanInteract && GetInputDirection(Axis.Vertical) == Direction.Up;

    public void TriggerAnimation(string name) => animator.SetTrigger(name);

    /// <summary>
    /// A null array is ignored. The bar receives this.abilities, the field the base class has just
    /// updated.
    /// </summary>
    public override void SetAbilities(Ability[] abilities)
    {
        if (abilities != null)
        {
            base.SetAbilities(abilities);
            abilityBar.SetAbilities(this.abilities);
        }
    }

    /// <summary>
    /// Indexes past the end of the array return null.
    /// </summary>
    public Ability GetAbility(int slot) => slot < abilities.Length ? abilities[slot] : null;

    public void CollectPowerup(Powerup powerup) => ApplyAbilityEffect(powerup.abilityEffect);

    /// <summary>
    /// Existing potion effects of the same element are removed first, so potions of one element
    /// replace each other instead of stacking.
    /// </summary>
    public void DrinkPotion(AlchemyPotion potion, AlchemyPotionRank alchemyPotionRank)
    {
        effects.RemoveAllPotion(potion.element);
        ApplyAbilityEffect(potion.GetAbilityEffect(alchemyPotionRank));
    }

    /// <summary>
    /// Runs every frame, so changes to the luck effect reach the spawner at once. Scenes without a
    /// spawner are skipped.
    /// </summary>
    void UpdateItemSpawnerLuckChance()
    {
        if (ItemSpawner.Instance != null)
            ItemSpawner.Instance.SetLuckChance(effects.LuckChance);
    }

    /// <summary>
    /// Walks horizontally by setting movement input each frame, and FixedUpdate performs the actual
    /// move. The snap to the target x, the stop and the turn to face right happen only on arrival.
    /// The callback receives true when the timeout ended the walk.
    /// </summary>
    public IEnumerator MoveToPosition(Vector3 position, float positionTolerance, float timeOut, System.Action<bool> timedOut)
    {
        float elapsedTime = 0;
        bool timeOutExceeded = false;

        while (Vector3.Distance(transform.position, position) > positionTolerance && !timeOutExceeded)
        {
            var direction = transform.position.x > position.x ? Direction.Left : Direction.Right;
            movement.horizontalInput = direction;
            
            FaceDirection(direction);
            elapsedTime += Time.deltaTime;
            timeOutExceeded = elapsedTime > timeOut;

            yield return null;
        }
        if (!timeOutExceeded)
        {
            // Rebuilding the vector from x and y sets z to 0.
            transform.position = new Vector3(position.x, transform.position.y);
            movement.horizontalInput = Direction.None;
            rigidBody2D.velocity = Vector2.zero;
            FaceDirection(Direction.Right);
        }
        timedOut(timeOutExceeded);
    }

    public void SetHeldObject(Sprite sprite, bool leftHand = true) => body.SetHeldObject(sprite, leftHand);

    public void InteractWithInventory(Sprite sprite, bool droppedItem = false)
    {
           StartCoroutine(TriggerInventoryInteractAnimation(sprite, droppedItem));
    }

    /// <summary>
    /// The item starts at the projectile spawn point, is pushed along the look direction by
    /// itemDropForce, and gets a random spin.
    /// </summary>
    public void DropItemObject(ItemObject itemObject)
    {
        itemObject.transform.position = GetAbilityPosition(AbilityType.Projectile, 0);
        var rigidBody2D = itemObject.GetComponent<Rigidbody2D>();
        rigidBody2D.AddForce(lookVector * itemDropForce);
        rigidBody2D.AddTorque(itemDropTorque.Next());
    }

    /// <summary>
    /// A sprite means pulling an item out, so it is shown in hand before the animation. With no
    /// sprite, the place or drop animation plays first, and only then is the hand cleared.
    /// </summary>
    IEnumerator TriggerInventoryInteractAnimation(Sprite sprite, bool droppedItem)
    {
        if (sprite != null)
        {
            body.SetHeldObject(sprite);
            yield return StartCoroutine(WaitForAnimation("PullItemFromInventory", CharacterAnimationLayer.Items));
        }
        else
        {
            yield return StartCoroutine(WaitForAnimation(droppedItem ? "DropItemIntoWorld" : "PlaceItemIntoInventory", CharacterAnimationLayer.Items));
            body.SetHeldObject(null);
        }
    }

    /// <summary>
    /// Input stays locked during the animation. Passing returnInput false leaves it locked for the
    /// caller to restore.
    /// </summary>
    public IEnumerator InteractWithCollectable(Sprite sprite, bool returnInput = true)
    {
        ReceiveInput(false);
        body.SetHeldObject(sprite);
        yield return StartCoroutine(WaitForAnimation("CollectAmuletGem", CharacterAnimationLayer.ElementalAmulet));
        if (returnInput)
            ReceiveInput(true);
    }

    /// <summary>
    /// The callback receives true when the wheel finished without completing.
    /// </summary>
    public IEnumerator WaitForProgressWheel(Vector3 position, System.Action<bool> timedOut)
    {
        yield return StartCoroutine(progressWheel.Trigger(this, position));
        timedOut(!progressWheel.Complete);
    }

    /// <summary>
    /// Without a grid generator, a default position is returned.
    /// </summary>
    public GridMapPosition GetMapPosition()
    {
        if (gridGenerator != null)
            return gridGenerator.Grid.GetMapPosition(transform.position);

        return new GridMapPosition();
    }

    /// <summary>
    /// Runs every physics step while the overlap lasts, so collection is retried until the item
    /// accepts it.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (GameLayer.Interactable.Contains(collision.gameObject))
        {
            var item = collision.gameObject.GetComponent<ItemObject>();

            if (item != null)
            {
                item.TryCollect(this);
            }
        }
    }

    /// <summary>
    /// Because scale is Vector3.one, the offset is simply the look vector. For example, looking
    /// (1,0) with a focusOffset of 2, a boost of 1.5 and half speed puts the focus 1.5 units ahead.
    /// </summary>
    public Vector3 GetCameraFocusPosition(float focusOffset, float focusBoost)
    {
        Vector3 scale = Vector3.one;

        float boost = FacingMovementDirection ? focusBoost : 1;
        Vector3 offset = new Vector3(lookVector.x * Mathf.Abs(scale.x), lookVector.y * Mathf.Abs(scale.y));

        return transform.position + offset * focusOffset * boost * HorizontalSpeedPercent;
    }

    public void SetInventoryOpen(bool visible = true) => inventory.SetOpen(visible);

    /// <summary>
    /// Fields are restored before inventory and equipment. Achievements unlock silently, listeners
    /// get the coin value, and LevelUpdate then heals the player and rebuilds abilities for the
    /// loaded level. Without a loaded character, nothing changes.
    /// </summary>
    public void LoadFromMemoryCard()
    {
        if (MemoryCard.LoadedCharacter != null)
        {
            playerName = MemoryCard.LoadedCharacter.name;
            level = MemoryCard.LoadedCharacter.level;
            coins = MemoryCard.LoadedCharacter.coins;
            currentExperience = MemoryCard.LoadedCharacter.experience;
            inventory.Initialize(MemoryCard.LoadedCharacter.inventoryItems);
            equipment.SetItems(MemoryCard.LoadedCharacter.equipmentItems);

            UnlockAchievements(false);
            CoinsChanged();
            LevelUpdate();
        }

    }

    /// <summary>
    /// Without a loaded character, nothing is written.
    /// </summary>
    public void SaveToMemoryCard()
    {
        if (MemoryCard.LoadedCharacter != null)
        {
            MemoryCard.LoadedCharacter.level = level;
            MemoryCard.LoadedCharacter.coins = coins;
            MemoryCard.LoadedCharacter.experience = currentExperience;
            MemoryCard.LoadedCharacter.inventoryItems = inventory.GetItems();
            MemoryCard.LoadedCharacter.equipmentItems = equipment.GetItems();
        }
    }
}
