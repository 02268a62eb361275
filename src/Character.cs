using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses customise behaviour through the virtual members, such as CanStartDash,
/// CannotStartDash, OnStartSlam, Death, GetDeathDebris, BaseAbilityDamage, SetMobility and the flee
/// hooks.
/// </summary>
public abstract class Character : MonoBehaviour
{
	/// <summary>
	/// The level range bounds the inspector slider and LevelPercent. The 99 divisor in BaseHealth
	/// equals maxLevel minus minLevel.
	/// </summary>
	public const int minLevel = 1;
	public const int maxLevel = 100;

	[Range(Character.minLevel, Character.maxLevel)]
	public int level;
	/// <summary>
	/// Found in Awake under the child named "HealthBar" and refreshed after every heal and every
	/// damage call.
	/// </summary>
	private HealthBar healthBar;
	public int currentHealth;
	/// <summary>
	/// A fraction of TotalHealth restored per regeneration tick. When it is 0, regeneration is off
	/// entirely, and healthRegenerationRaw is then ignored.
	/// </summary>
	public float healthRegenerationPercent;
	/// <summary>
	/// A flat amount added on top of the percentage amount each tick.
	/// </summary>
	public int healthRegenerationRaw;
	/// <summary>
	/// Advanced manually in RegenerateHealth and retriggered after each tick, so its duration is
	/// the tick interval.
	/// </summary>
	public Cooldown healthRegenerationTimer;
	public float deathDelay;
	/// <summary>
	/// Read through Alive. Die sets it and Respawn clears it. While it is set, Update, FixedUpdate
	/// and OnCollisionWithAbility do nothing.
	/// </summary>
	private bool dead;
	/// <summary>
	/// Base health at level 1. maxBaseHealth is the value at level 100, and BaseHealth interpolates
	/// linearly between the two.
	/// </summary>
	public int minBaseHealth;
	public int maxBaseHealth;
	public Faction faction;
	public Attributes attributes;
	public CharacterCombat combat;
	public Ability[] abilities;
	public CharacterAbilityEffects effects;
	/// <summary>
	/// Passed to ProfanityGenerator to build the combat text shown on an instant kill.
	/// </summary>
	public int profanityLength;
	protected Transform abilitiesTransform;
	/// <summary>
	/// When true, directional attacks always use the "AttackOneHand" trigger. attackOffHand still
	/// toggles after each directional attack.
	/// </summary>
	protected bool oneHandAttack;
	protected bool attackOffHand;
	public CharacterMovement movement;
	/// <summary>
	/// Maximum tilt in degrees, measured from horizontal, that GetLookAngle allows on either facing
	/// side.
	/// </summary>
	public float maxLookAngle;
	protected float lookAngle;
	/// <summary>
	/// Unit vector from this transform toward the last target given to LookAtPosition. It sets the
	/// dash arrow rotation, the placement of directional abilities and the ability pop.
	/// </summary>
	protected Vector3 lookVector;
	/// <summary>
	/// Direction given to directional ability objects and scaled by projectileSpeed for
	/// projectiles. This class reads it but never sets it.
	/// </summary>
	protected Vector3 aimVector;
	protected Rigidbody2D rigidBody2D;
	private CircleCollider2D circleCollider2D;
	private EdgeCollider2D edgeCollider2D;
	private DashArrow dashArrow;
	/// <summary>
	/// Gates dashing and ability use. When it turns false mid-dash, the dash is cancelled on the
	/// next physics step.
	/// </summary>
	protected bool receiveInput;
	/// <summary>
	/// Everything except the ability, interactable, debris, character, ignore-raycast, item and UI
	/// layers. This lets GetLinecastPosition stop only on level geometry and skip the caster's own
	/// collider.
	/// </summary>
	protected int layerMask;
	/// <summary>
	/// The mass restored by StopSwim, and the reference mass in the swim jump boost formula.
	/// </summary>
	private const float defaultMass = 1f;
	/// <summary>
	/// Passed to Block.Impact when the character strikes a block from below in CollideWithBlock.
	/// </summary>
	public int blockDamage;
	/// <summary>
	/// May be null until it is found. UpdateMovement retries the lookup every physics step until it
	/// succeeds.
	/// </summary>
	protected GridGenerator gridGenerator;
	/// <summary>
	/// The blocks around the body's position, refreshed at the start of every UpdateMovement. All
	/// the hang, slide, climb and drop checks read this snapshot.
	/// </summary>
	protected BlockCluster surroundingBlocks;
	protected Animator animator;
	protected CharacterBody body;
	public GameObject onHitDebris;
	public DebrisSpawnerBase deathDebris;
	public RandomFloatRange deathDebrisForce;
	public bool showMovementPath;
	public PathMarker pathMarker;
	public CharacterSounds sounds;
	protected AudioSource audioSource;
	/// <summary>
	/// Only the two-argument AddForce (ability knockback) records this value. Death uses it to aim
	/// the death debris.
	/// </summary>
	protected Vector2 lastForceDirection;

	// events
	public CharacterDiedEventHandler OnDeath { get; set; }

	// states
	protected virtual bool UseMovementDash
	{
		// When true, pressing Up away from a ladder attempts a dash in TryMove.
		get
		{
			return true;
		}
	}

	// unity
	protected virtual void Awake()
	{
		// Transform.Find returns null for a missing child, so each of these exact child names
		// ("HealthBar", "Body", "CombatTextSpawner", "Effects", "Abilities", "Visuals/DashArrow")
		// must exist on the prefab.
		this.healthBar = this.transform.Find("HealthBar").GetComponent<HealthBar>();
		this.animator = this.transform.Find("Body").GetComponent<Animator>();
		this.body = this.transform.Find("Body").GetComponent<CharacterBody>();
		// Every SpawnCombatText call routes through this spawner, so it has to be assigned before
		// any text is spawned.
		this.combat.combatTextSpawner = this.transform.Find("CombatTextSpawner").GetComponent<CombatTextSpawner>();
		this.effects = this.transform.Find("Effects").GetComponent<CharacterAbilityEffects>();
		this.rigidBody2D = GetComponent<Rigidbody2D>();
		this.circleCollider2D = GetComponent<CircleCollider2D>();
		this.edgeCollider2D = GetComponent<EdgeCollider2D>();
		this.audioSource = GetComponent<AudioSource>();
		this.abilitiesTransform = this.transform.Find("Abilities");

		// initialize movement
		this.movement.SpeedScalar = CharacterMovement.DefaultSpeedScalar;

		// arrow
		this.dashArrow = this.transform.Find("Visuals").Find("DashArrow").GetComponent<DashArrow>();

		// attacks
		this.combat.basicMeleeAbility = UnityEngine.Object.Instantiate(this.combat.basicMeleeAbility, this.abilitiesTransform);
		// The prefab references are replaced with per-character clones under the Abilities child.
		// UpdateAbilityDamage later writes to .value, and this way it writes to the clone and not
		// the shared asset.
		this.combat.basicProjectileAbility = UnityEngine.Object.Instantiate(this.combat.basicProjectileAbility, this.abilitiesTransform);

		// ignore self raycast collider
		this.layerMask = ~(GameLayer.Ability.GetMask() + GameLayer.Interactable.GetMask() + GameLayer.Debris.GetMask() + GameLayer.Character.GetMask() + GameLayer.IgnoreRaycast.GetMask() + GameLayer.Item.GetMask() + GameLayer.UI.GetMask());

		// Same cloning for the ability slots. Empty slots stay null at the same index.
		this.abilities = this.InstantiateAbilities(this.abilities);

		// audio
		this.body.SetAudioSource(this.audioSource);

		// health
		this.InitializeHealth();
	}

	protected virtual void Start()
	{
		// The grid may not exist yet. UpdateMovement keeps looking for it and uses an empty block
		// cluster until it is found.
		this.gridGenerator = UnityEngine.Object.FindObjectOfType<GridGenerator>();
		// Runs after Awake has cloned the abilities, so the level-based damage lands on the
		// clones.
		this.UpdateAbilityDamage();
	}

	protected virtual void Update()
	{
		// Dead characters stop their combat timers and regeneration until Respawn clears the dead
		// flag.
		if (this.Alive)
		{
			this.UpdateCombat();
			this.RegenerateHealth();
		}
	}

	protected virtual void FixedUpdate()
	{
		if (this.Alive) {
			// Movement adds rigidbody forces, so it runs in the physics step. JumpPressed, set
			// from input, is consumed here.
			this.UpdateMovement();
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{	
		// Only collisions with objects on the Character layer cause a bump.
		if (GameLayer.Character.Contains(collision.gameObject))
		{
			this.CollideWithCharacter(collision, collision.gameObject.GetComponent<Character>());
		}
	}

	// health
	protected void InitializeHealth()
	{
		// Starts at full health. This has to run after effects and attributes are available,
		// because TotalHealth reads both.
		this.currentHealth = this.TotalHealth;
	}

	protected virtual int BaseHealth
	{
		get
		{
			// Linear from minBaseHealth at level 1 to maxBaseHealth at level 100. For example, min
			// 100 and max 1090 give delta 10 and constant 90, so level 1 yields 100, level 50
			// yields 590 and level 100 yields 1090.
			var delta = (this.maxBaseHealth - this.minBaseHealth) / 99f;
			var constant = this.minBaseHealth - delta;
			return Mathf.RoundToInt(this.level * delta + constant);
		}
	}

	public virtual int TotalHealth
	{
		get
		{	
			// The modified Health attribute, which already includes BaseHealth, truncated to int.
			// It is 0 when effects is null.
			return (int)GetModifiedAttributeValue(AttributeType.Health);
		}
	}

	public float HealthPercent
	{
		get
		{
			return (float)this.currentHealth / (float)this.TotalHealth;
		}
	}

	private void RegenerateHealth()
	{				
		// Regeneration runs only with a nonzero percentage and a timer that has a duration.
		if (this.healthRegenerationPercent != 0 && this.healthRegenerationTimer.HasDuration)
		{
			// The timer advances even in combat, but healing waits until combat ends.
			this.healthRegenerationTimer.Update();			
			if (this.healthRegenerationTimer.IsComplete && !this.combat.inCombat)
			{
				// The percentage part is clamped to at least 1 and then truncated. With
				// TotalHealth 200, percent 0.01 and raw 3, that gives 2 + 3 = 5. With TotalHealth
				// 50, 0.5 clamps to 1, giving 4.
				int regenAmount = (int)Mathf.Clamp(this.TotalHealth * this.healthRegenerationPercent, 1, float.MaxValue) + this.healthRegenerationRaw;
				
                // Heals quietly without combat text. Retriggering the timer afterwards spaces out
                // the next tick.
                this.Heal(regenAmount, false);
				this.healthRegenerationTimer.Trigger();
			}
		}
	}

	protected void Heal(bool showCombatText = true)
	{
		// Heals to full by passing the missing amount. If health is already full, Heal still adds
		// its minimum of 1 and then clamps back, and no text shows.
		Heal(this.TotalHealth - this.currentHealth, showCombatText);
	}

	public void Heal(float healValue, bool showCombatText = true)
	{		
        // The requested amount is scaled by HealingReceivedModifier and floored at 1 before
        // rounding. For example, 10 with a modifier of 1.5 heals 15, and 0.2 still heals 1.
        int healing = Mathf.RoundToInt(Mathf.Max(healValue * effects.HealingReceivedModifier, 1f));
        this.currentHealth += healing;
		// Overhealing is measured before the clamp below, so the text shows only what was actually
		// restored. At 95 of 100, healing 10 gives 105, an overheal of 5, and shows "+5".
		int overHealing = Mathf.Max(this.currentHealth - this.TotalHealth, 0);
		int effectiveHealing = healing - overHealing;
		if (effectiveHealing > 0 && showCombatText)
		{
			Debug.Log(string.Format("{0} healed {1}", this, effectiveHealing));
			this.SpawnCombatText(string.Format("+{0}", effectiveHealing), CombatTextType.Healing);
		}

		if (this.currentHealth > this.TotalHealth)
		{
			this.currentHealth = this.TotalHealth;
		}

		this.healthBar.SetPercent(this.HealthPercent);
	}

	/// <summary>
	/// Returns the whole number of health points actually removed. It is 0 when invincible, when
	/// fully absorbed by a shield, or when damage rounds to nothing. An instant kill returns the
	/// health that remained.
	/// </summary>
	public int TakeDamage(float damage, bool crit = false, bool instantKill = false)
	{
		int damageTaken = 0;
		// Invincibility returns before the death check, so even a lethal or instant-kill hit does
		// nothing.
		if (this.effects.Invincible)
		{
			AudioSourceManager.Instance.PlaySound(this.sounds.invincible.GetAudioClip(), this.transform.position, 0.2f);			
			return damageTaken;
		}

		// An instant kill skips shields, armor and damage modifiers and removes whatever health
		// remains.
		if (instantKill)
		{
			AudioSourceManager.Instance.PlaySound(this.sounds.instantKill.GetAudioClip(), this.transform.position, 0.2f);
			this.SpawnCombatText(ProfanityGenerator.GetString(this.profanityLength, false), CombatTextType.Crit);
			damageTaken = this.currentHealth;
			this.currentHealth = 0;
		}
		else if (damage > 0f)
		{
			// Clears any overheal first, so damage always counts down from at most TotalHealth.
			if (this.currentHealth > this.TotalHealth)
			{
				this.currentHealth = this.TotalHealth;
			}
			
			if (this.effects.Shielded)
			{
				// TryDamageShield returns the amount it absorbed. When that covers the whole hit,
				// the method returns 0 with no hit animation, debris or death check. For example,
				// a 30 damage hit on a shield that absorbs 20 passes 10 on.
				float shieldDamageTaken = this.effects.TryDamageShield(damage);
				int shieldDamageTakenRounded = Mathf.RoundToInt(shieldDamageTaken);
				if (shieldDamageTakenRounded > 0)
				{
					this.audioSource.PlayOneShot(this.sounds.shielded.GetAudioClip());
					this.SpawnCombatText(string.Format("({0})", shieldDamageTakenRounded), CombatTextType.Absorb);
				}
				if (shieldDamageTaken < damage)
				{
					damage -= shieldDamageTaken;
				}
				else
				{
					return damageTaken;
				}
			}
			
			// Armor is used as a fraction of the incoming damage. An armor value of 0.25 on 10
			// damage leaves 7.5, which DamageReceivedModifier then scales.
			float damageReduction = damage * this.GetModifiedAttributeValue(AttributeType.Armor);
			damage -= damageReduction;
			damage *= this.effects.DamageReceivedModifier;
			// Values below 1 round up, so any positive fraction deals 1 (0.3 becomes 1). Zero or
			// negative values give 0 or less and deal nothing. Values of 1 or more round to
			// nearest, so 7.4 becomes 7.
			damageTaken = damage < 1 ? Mathf.CeilToInt(damage) : Mathf.RoundToInt(damage);
			if (damageTaken >= 1)
			{
				this.currentHealth -= damageTaken;
				this.SpawnCombatText(damageTaken.ToString(), crit ? CombatTextType.Crit : CombatTextType.Damage);
				this.audioSource.PlayOneShot(this.sounds.damage.GetAudioClip());
				if (crit)
				{
					this.audioSource.PlayOneShot(this.sounds.crit.GetAudioClip());
				}
			}

			// Debris and the "Hit" trigger play whenever positive damage got past the shield, even
			// if it rounded to zero.
			if (onHitDebris != null) {
				Instantiate(onHitDebris, transform.position, Quaternion.identity);
			}

            animator.SetTrigger("Hit");

			// The value in parentheses is the float left after armor and modifiers.
			Debug.Log(string.Format("{0} takes {1} damage ({2} raw)", this, damageTaken, damage));
		}

		// The Alive check makes Die run only once per life, even when later hits land at zero
		// health.
		if (this.currentHealth <= 0 && this.Alive)
		{
			// Clamped so the health bar and HealthPercent never go negative.
			this.currentHealth = 0;
			this.Die();
		}
		
		this.healthBar.SetPercent(this.HealthPercent);

		return damageTaken;
	}

	private void Die()
	{
		// Set before anything else, so Update, FixedUpdate and further ability collisions stop at
		// once.
		this.dead = true;

		if (this.OnDeath != null)
		{
			this.OnDeath(this.transform.position);
		}

		// Death is virtual and runs as a coroutine, so subclasses can extend it with timed steps.
		StartCoroutine(Death());
	}

	/// <summary>
	/// Disables input and all effects, turns off physics simulation and hides the health bar. It
	/// then spawns debris pushed along the last knockback direction at a random strength.
	/// </summary>
	protected virtual IEnumerator Death()
	{
		this.dashArrow.Hide();
		this.ReceiveInput(false);
		this.effects.RemoveAll();
		this.animator.SetTrigger("Die");
		this.animator.SetBool("Dead", true);
		this.SetRigidBody2DSimulated(false);
		this.rigidBody2D.velocity = Vector2.zero;
		this.healthBar.gameObject.SetActive(false);
		DebrisSpawnerBase debris = GetDeathDebris();
		debris.InitialForce = lastForceDirection * deathDebrisForce.Next();
		// Combines root and body scale so the debris matches the body's displayed size.
		debris.transform.localScale = Vector3.Scale(this.transform.localScale, this.body.transform.localScale);
		yield return null;
	}

	protected virtual DebrisSpawnerBase GetDeathDebris()
	{
		return Instantiate(this.deathDebris, this.transform.position, Quaternion.identity);
	}

	public bool Alive
	{
		get
		{
			return !this.dead;
		}
	}

	/// <summary>
	/// Partly undoes Death. It does not call ReceiveInput, so input stays off until something calls
	/// ReceiveInput(true). The dead flag is cleared before Heal runs.
	/// </summary>
	public void Respawn()
	{
		this.dead = false;
		this.Heal(false);
		this.animator.SetBool("Dead", false);
		this.SetRigidBody2DSimulated(true);
		this.audioSource.PlayOneShot(this.sounds.respawn);
		this.healthBar.gameObject.SetActive(true);
	}

	public Vector3 Position
	{
		get
		{
			return this.body.Position;
		}
	}

	public void SetRigidBody2DSimulated(bool simulated = true)
	{
		this.rigidBody2D.simulated = simulated;
	}

	protected bool FacingMovementDirection
	{
		get
		{
			// True when the body faces the direction the character is actually moving. It drives
			// the "FacingMovementDirection" animator flag.
			return this.body.facingDirection == this.movement.horizontalDirection;
		}
	}

	protected bool HasGravity
	{
		get
		{
			// Swimming and climbing set the gravity scale to 0 through EnableGravity(false). They
			// are listed explicitly so that jump, dash, hang and slide checks still treat those
			// states as gravity-bound.
			return GetGravity() > 0 || this.movement.swimming || this.movement.climbing;
		}
	}

	protected float GetGravity()
	{
		// A missing rigidbody counts as no gravity.
		if (this.rigidBody2D == null) return 0;
		return this.rigidBody2D.gravityScale;
	}

	protected void SetGravity(float gravityScale)
	{
		if (this.rigidBody2D != null)
		{	
			this.rigidBody2D.gravityScale = gravityScale;
		}
	}

	protected void EnableGravity(bool enable = true)
	{
		if (this.rigidBody2D != null)
		{	
			// Writes exactly 1 or 0. Any scaled gravity set earlier by sliding or floating is
			// overwritten.
			this.rigidBody2D.gravityScale = Convert.ToInt32(enable);
		}
	}

	public void ReceiveInput(bool receiveInput = true)
	{
		// Enabling input also turns physics simulation back on. In both directions, held input is
		// cleared so the character does not keep moving on a stale direction.
		this.receiveInput = receiveInput;
		if (receiveInput)
		{
			SetRigidBody2DSimulated(true);
		}
		this.movement.horizontalInput = Direction.None;
		this.movement.verticalInput = Direction.None;
		Debug.Log(this + " receive input: " + receiveInput.ToString());
	}	

	// movement
	private bool MovingDown
	{
		get
		{
			// Uses the measured vertical direction from movement, not the player's input.
			return this.movement.verticalDirection == Direction.Down;
		}
	}

	protected virtual void CollideWithCharacter(Collision2D collision, Character character)
	{
		// Unit vector from the other character to this one. A bump happens only when this
		// character is above the other by more than bumpMinAngle on y, the bump cooldown is done
		// and it is not immobilized.
		Vector3 bumpAngle = Vector3.Normalize(this.transform.position - character.transform.position);
		if (this.movement.bumpCooldown.IsComplete && bumpAngle.y > this.movement.bumpMinAngle && !this.movement.immobilized)
		{
			// A nearly vertical stack is pushed sideways. With bumpSidePop 0.3, an x of 0.1
			// becomes 0.3 and an x of -0.1 becomes -0.3. An x of exactly 0 picks a random side.
			if (Mathf.Abs(bumpAngle.x) < this.movement.bumpSidePop)
			{
				float sign = bumpAngle.x == 0 ? AxisExtensionMethods.GetRandomDirection(Axis.Horizontal).Value() : Mathf.Sign(bumpAngle.x);
				bumpAngle.x = movement.bumpSidePop * sign;
			}
			
			if (this.movement.slamming)
			{
				this.StopSlam();
			}

			// Scaled per axis by bumpPower and by the current gravity scale, so no bump force is
			// applied while the gravity scale is 0. Air jumps are restored after a bump.
			this.AddForce(Vector2.Scale(bumpAngle, this.movement.bumpPower) * this.GetGravity());
			this.movement.bumpCooldown.Trigger();
			this.movement.AirJumpCount = 0;
		}
	}

	public void CollideWithBlock(Collision2D collision, Block block)
	{
		// Damages the block only when the relative velocity is upward, the character is
		// gravity-bound and its origin is no higher than the block's bottom edge.
		if (collision.relativeVelocity.y > 0 && HasGravity && this.transform.position.y <= block.BottomPosition)
		{
			block.Impact(this.blockDamage);
		}
	}

	/// <summary>
	/// Runs every physics step while the character is alive. It refreshes the block snapshot and
	/// lets CharacterMovement update, then drops each state whose condition no longer holds,
	/// processes dash phases, floating, mobility and a pending jump, and finally feeds the
	/// animator.
	/// </summary>
	private void UpdateMovement()
	{
		if (this.gridGenerator == null)
		{
			Debug.Log("Looking for grid gen");
			this.gridGenerator = FindObjectOfType<GridGenerator>();
			this.surroundingBlocks = new BlockCluster(Vector2.zero, Vector2.zero);
		}
		else
		{		
			this.surroundingBlocks = this.gridGenerator.GetBlockCluster(this.body.Position);
		}

		// Must run before the checks below, which read the onGround, inWater, overLadder and
		// direction values it produces.
		this.movement.Update(this.body, this.surroundingBlocks, this.rigidBody2D);

		// conditions for hanging are not met
		if (this.movement.hanging && !this.CanHang())
		{
			this.StopHang();
		}

		// conditions for sliding are not met		
		if (this.movement.sliding && !this.CanSlide())
		{
			this.StopSlide();
		}

		// conditions for swimming are not met
		if (this.movement.swimming)
		{
			// Swimming starts and stops automatically from inWater. Climbing, hanging and sliding
			// only start from input in TryMove.
			if (!this.CanSwim())
			{
				this.StopSwim();
			}
		}
		else if (this.CanSwim())
		{
			this.StartSwim();
		}

		// conditions for climbing are not met or condifitions for climbing are met
		if (this.movement.climbing)
		{
			if (!this.CanClimb())
			{
				this.StopClimb();
			}
			else
			{
				// While climbing, the character is pulled back onto ladder cells after each step.
				this.ConfineMovementToLadder();
			}
		}

		// conditions for slamming are not met
		if (this.movement.slamming && !this.CanSlam())
		{
			this.StopSlam();
		}

		// dashing
		if (this.movement.dashing)
		{
			// A dash has three phases. While charging, the body is frozen and the arrow tracks
			// lookVector until dashChargeDuration completes. Dash() then sets AddDashForce, and
			// the force is applied once on the next step. The dash ends when dashDuration
			// completes. Losing input at any phase cancels it.
			if (this.receiveInput)
			{
				if (this.movement.DashCharging)
				{
					this.dashArrow.SetRotation(this.lookVector);
					if (this.movement.dashChargeDuration.IsComplete)
					{
						this.Dash();
					}
				}
				else
				{
					if (this.movement.AddDashForce)
					{
						this.AddDashForce();
					}
					if (this.movement.dashDuration.IsComplete)
					{
						this.StopDash();
					}
				}
			}
			else
			{
				this.CancelDash();
			}
		}

		// follow set movement rules
		if (this.movement.floating)
		{
			// While floating, gravity is set to GravityModifier every step unless sliding or
			// climbing, since those states own the gravity scale.
			if (!this.movement.sliding && !this.movement.climbing)
			{           
                this.SetGravity(this.effects.GravityModifier);
			}
			if (!this.CanFloat())
			{
				this.StopFloat();
			}
		}
		else if (this.CanFloat())
		{
			this.StartFloat();
		}

		// mobility
		if (this.movement.immobilized != this.effects.Immobilized)
		{
			// Keeps movement.immobilized in step with the effect state, through the virtual
			// SetMobility.
			this.SetMobility(this.effects.Immobilized);
		}

		// jump
		if (this.movement.JumpPressed)
		{
			// Consumed here so that one press gives one jump attempt. Holding Down while pressing
			// jump instead releases the ladder or ledge.
			this.movement.JumpPressed = false;

			// if trying to move down
			if (this.movement.verticalInput == Direction.Down)
			{
				if (this.movement.climbing)
				{
					this.StopClimb();
				}

				if (this.movement.hanging)
				{
					this.StopHang();
				}
			}
			// trying to jump normally
			else
			{
				this.TryJump();
			}
		}

		// reset air jumps if moving down
		if (this.movement.AirJumpCount > 0 && this.movement.onGround && this.movement.verticalDirection != Direction.Up)
		{
			// Air jumps are restored on landing, but not on a step where the character is still
			// rising.
			this.movement.AirJumpCount = 0;
		}

		// reset dash if on ground
		if (this.movement.DashDisabled && this.movement.onGround)
		{
			// Landing re-enables a dash disabled by StopDash. Starting to hang or climb also
			// re-enables it.
			this.movement.DashDisabled = false;
		}

        // stunned
        this.SetStunned(effects.Stunned);

        // feared
        this.UpdateFeared(effects.Feared);

		// update animator
		animator.SetBool("FacingMovementDirection", FacingMovementDirection);
		animator.SetBool("HorizontalInput", movement.horizontalInput != Direction.None);
		animator.SetFloat("HorizontalSpeed", this.HorizontalSpeedPercent);
		animator.SetFloat("VerticalSpeed", this.rigidBody2D.velocity.y);
		animator.SetBool("Skidding", this.movement.skidding);		
	}

	/// <summary>
	/// Replaces one velocity component and keeps the other. Any other axis value is ignored.
	/// </summary>
	private void SetVelocity(Axis axis, float value)
	{
		switch (axis)
		{
			case Axis.Vertical:
				this.rigidBody2D.velocity = new Vector2(this.rigidBody2D.velocity.x, value);
				return;
			case Axis.Horizontal:
				this.rigidBody2D.velocity = new Vector2(value, this.rigidBody2D.velocity.y);
				return;
		}
	}

	/// <summary>
	/// Entry point for directional input. It exits when immobilized or when movement says no. None
	/// stops horizontal motion and clears input. Up climbs if over a ladder, otherwise it tries a
	/// dash. Down drops through platforms if allowed, otherwise it tries a slam. Left and Right may
	/// start a hang or a slide. Force is then applied when CanMove allows it.
	/// </summary>
	protected void TryMove(Direction direction)
	{
		if (this.effects.Immobilized || !this.movement.CanMove)
		{
			return;
		}

		if (direction == Direction.None)
		{
			// movement stopped
			SetVelocity(Axis.Horizontal, 0);
			// Both inputs are cleared, even though only horizontal velocity is zeroed.
			this.movement.verticalInput = direction;
			this.movement.horizontalInput = direction;
			return;
		}
		else
		{
			// vertical
			if (direction.IsVertical())
			{
				this.movement.verticalInput = direction;
				if (direction == Direction.Up)
				{
					if (this.CanClimb())
					{
						this.TryClimb();
					}
					else if (this.UseMovementDash)
					{
						this.TryDash();
					}
				}
				else if (direction == Direction.Down)
				{
					if (this.movement.CanDrop)
					{
						this.TryDrop();
					}
					else
					{
						this.TrySlam();
					}
				}

			}
			// horizontal
			else if (direction.IsHorizontal())
			{
				this.movement.horizontalInput = direction;
				if (this.surroundingBlocks.BesideCorner())
				{
					this.TryHang();
				}

				if (this.surroundingBlocks.BesideWall())
				{
					this.TrySlide();
				}
			}
		}


		if (this.CanMove(direction))
		{
			// apply movement
			float axisVelocity = direction.IsHorizontal() ? this.rigidBody2D.velocity.x : this.rigidBody2D.velocity.y;
			// Force is added only while the velocity along the pressed direction is below MaxSpeed
			// times MovementSpeedModifier, which caps speed without clamping velocity directly.
			if (direction.Value() * axisVelocity < (this.movement.MaxSpeed * this.effects.MovementSpeedModifier))
			{ 
				// The force magnitude is clamped between MinRunSpeed and MaxRunSpeed. While
				// climbing it is multiplied by climbingMassScalar, which matches the mass
				// multiplication in StartClimb and keeps acceleration unchanged.
				this.AddForce(direction.ToVector() * Mathf.Clamp(this.movement.Speed * this.effects.MovementSpeedModifier, CharacterMovement.MinRunSpeed, CharacterMovement.MaxRunSpeed) * (movement.climbing ? movement.climbingMassScalar : 1f));
			}
		}
	}

	private bool CanMove(Direction direction)
	{
		// Horizontal moves are allowed when swimming, when climbing toward ladder, or when free of
		// slide, hang and climb. Vertical moves are allowed when swimming, when climbing toward
		// ladder, or when not climbing with no gravity.
		bool canClimbMove = this.movement.swimming || (this.movement.climbing && this.CanClimbInDirection(direction));

		return direction.IsHorizontal() && (canClimbMove || !this.movement.sliding && !this.movement.hanging && !this.movement.climbing) ||
			direction.IsVertical() && (canClimbMove || (!this.movement.climbing && !this.HasGravity));
	}

	public void IgnoreCollision(Collider2D collider, bool ignore = true)
	{
		// Applies to both body colliders, so a dropped-through platform or an own projectile
		// passes both of them.
		Physics2D.IgnoreCollision(collider, this.circleCollider2D, ignore);
		Physics2D.IgnoreCollision(collider, this.edgeCollider2D, ignore);
	}

	protected void EnableEdgeCollider(bool enable = true)
	{
		this.edgeCollider2D.enabled = enable;
	}

	protected virtual void SetMobility(bool immobilized)
	{
		this.movement.immobilized = immobilized;
	}

    /// <summary>
    /// The order is start, then act, then stop, so the first feared step already picks flee
    /// directions.
    /// </summary>
    private void UpdateFeared(bool feared)
    {
        if (this.ShouldStartFlee(feared))
        {
            this.StartFlee();
        }

        if (this.movement.fleeing)
        {
            this.Flee(feared);
        }

        if (this.ShouldStopFlee(feared))
        {
            this.StopFlee();
        }
    }

    private void SetStunned(bool stunned)
    {
        // Comparing with the animator's current bool fires the "Stun" trigger only on the step the
        // stun begins.
        if (animator.GetBool("Stunned") != stunned)
        {
            if (stunned)
            {
                animator.SetTrigger("Stun");
            }

            animator.SetBool("Stunned", stunned);
        }
    }

	protected virtual List<Vector2> GetPath(Vector2 target)
	{
		// When showMovementPath is set, each waypoint gets a white marker that lasts 5 seconds.
		List<Vector2> path = this.gridGenerator.Grid.GetPath(this.body.Position, target);
		
		if (this.showMovementPath)
		{
			foreach (Vector2 position in path)
			{
				this.InstantiatePathMarker(position, Color.white);
			}
		}

		return path;
	}

	protected void InstantiatePathMarker(Vector2 position, Color color, float duration = 5f)
	{
		PathMarker marker = UnityEngine.Object.Instantiate(this.pathMarker, position, Quaternion.identity);
		marker.SetColor(color);
		marker.duration = duration;
	}

	public Vector2 GetVelocity()
	{
		return this.rigidBody2D.velocity;
	}

	public void AddForce(Vector2 force)
	{
		this.rigidBody2D.AddForce(force);
	}

	private void AddForce(Vector2 forceDirection, float forceAmount)
	{
		// Only knockback goes through this overload, so lastForceDirection reflects the last hit,
		// not jumps or movement.
		this.lastForceDirection = forceDirection;
		this.AddForce(forceDirection * forceAmount);
	}

	protected float HorizontalSpeedPercent
	{
		get
		{
			// Speed as a fraction of MaxSpeed. It can exceed 1 after knockback or a dash.
			return Mathf.Abs(this.rigidBody2D.velocity.x / this.movement.MaxSpeed);
		}
	}

	// movement states
	protected void FaceDirection(Direction direction)
	{
		// Facing is locked while stunned, hanging, sliding or dashing. Dash() sets facing on the
		// body directly to get past this lock.
		if (this.effects.Stunned || this.movement.hanging || this.movement.sliding || this.movement.dashing)
		{
			return;
		}

		this.body.SetFacingDirection(direction);
	}

	protected void LookAtPosition(Vector3 target, bool ignoreLookAngle = false, bool updateLookAngle = true)
	{
		// With ignoreLookAngle set, the tilt is 0 and facing follows horizontal input instead of
		// the target side. When updateLookAngle is false, only lookVector and lookAngle are
		// stored.
		this.lookVector = Vector3.Normalize(target - this.transform.position);
		this.lookAngle = ignoreLookAngle ? 0f : this.GetLookAngle(this.lookVector);
		if (updateLookAngle)
		{	
			if (!ignoreLookAngle && this.lookVector.x < 0 || ignoreLookAngle && this.movement.horizontalInput == Direction.Left)
			{
				this.FaceDirection(Direction.Left);
			}
			else if (!ignoreLookAngle && this.lookVector.x > 0 || ignoreLookAngle && this.movement.horizontalInput == Direction.Right)
			{
				this.FaceDirection(Direction.Right);
			}

			// The hand angle is also locked when movement asks for it, even if effects do not lock
			// the look angle.
			this.body.SetLookAngle(this.lookAngle, this.effects.ShouldLockLookAngle, this.effects.ShouldLockLookAngle || this.movement.ShouldLockHandAngle);
		}
	}

	private float GetLookAngle(Vector3 lookVector)
	{	
		// Atan2 gives degrees in (-180, 180]. On the right, the angle is clamped to ±maxLookAngle.
		// On the left, it is clamped to within maxLookAngle of ±180 and then shifted by 180. With
		// max 60, 150° becomes 330 and -150° becomes 30, mirroring the right side. A pure vertical
		// vector uses the facing side.
		float angle = Mathf.Atan2(lookVector.y, lookVector.x) * 180.0f / Mathf.PI;
		if (lookVector.x < 0)
		{	
			if (Mathf.Abs(angle) < (180f - this.maxLookAngle))
			{
				angle = Mathf.Sign(angle) * (180f - this.maxLookAngle);
			}
			angle += 180f;
		}
		else if (lookVector.x > 0)
		{
			// limit look angle
			if (Mathf.Abs(angle) > this.maxLookAngle)
			{
				angle = Mathf.Sign(angle) * this.maxLookAngle;
			}
		}
		else
		{
			angle = body.facingDirection.Value() * Mathf.Sign(angle) * this.maxLookAngle;
		}

		return angle;
	}

	protected void InputJump()
	{
		// Only flags the press. UpdateMovement handles it on the next physics step.
		this.movement.JumpPressed = true;
	}

	private void TryJump()
	{
		if (this.CanJump())
		{
			Vector2 jumpvector = Vector2.up * this.movement.jumpPower * this.effects.JumpPowerModifier;

			// jump
			animator.SetTrigger(this.movement.onGround && !this.movement.skidding || this.movement.climbing ? "Jump" : "Flip");			
			
			// Only free air jumps count against the air jump limit. Jumps off a wall, ledge or
			// ladder do not.
			if (!this.movement.onGround && !this.movement.sliding && !this.movement.hanging && !this.movement.climbing)
			{
				this.movement.AirJumpCount++;
			}
			if (this.movement.climbing)
			{
				this.StopClimb();
			}
			if (this.movement.hanging)
			{
				this.StopHang();
			}
			if (this.movement.sliding)
			{
				this.StopSlide();
				// After a wall jump, movement input is ignored briefly and the character is pushed
				// away from the held direction. Without this, holding toward the wall would
				// reattach at once.
				this.movement.ignoreMovementInputCooldown.Trigger();
				this.AddForce(this.movement.horizontalInput.Opposite().ToVector() * this.movement.jumpWallPop);
			}
			if (this.movement.skidding)
			{
				// A jump while skidding cancels horizontal speed and pops the character against
				// its movement direction.
				this.SetVelocity(Axis.Horizontal, 0);
				this.AddForce(this.movement.horizontalDirection.Opposite().ToVector() * this.movement.jumpSidePop);
			}

			if (this.movement.atWaterSurface)
			{
				jumpvector += this.GetSwimmingJumpBoost();
			}

            audioSource.PlayOneShot(this.sounds.jump.GetAudioClip());
			// Vertical velocity is zeroed first, so jump height does not depend on falling or
			// rising speed.
			this.SetVelocity(Axis.Vertical, 0);
			this.AddForce(jumpvector);
			this.movement.jumpCooldown.Trigger();
		}
	}

	protected bool CanJump()
	{
		return !this.effects.Immobilized && this.HasGravity && this.movement.CanJump;
	}

	// dash
	protected void TryDash()
	{
		if (this.CanStartDash())
		{
			this.StartDash();
		}
		else
		{
			CannotStartDash();
		}
	}

	protected virtual bool CanStartDash()
	{
		// Virtual so subclasses can add conditions. Failure calls the CannotStartDash hook.
		return this.movement.CanStartDash && this.HasGravity && this.receiveInput;
	}

	protected virtual void CannotStartDash()
	{
	}

	/// <summary>
	/// Leaves at most one of slide, climb or hang, in that priority. It then freezes the body while
	/// the dash charges and the arrow aims.
	/// </summary>
	private void StartDash()
	{
		if (this.movement.sliding)
		{
			this.StopSlide();
		}
		else if (this.movement.climbing)
		{
			this.StopClimb();
		}
		else if (this.movement.hanging)
		{
			this.StopHang();
		}

		this.movement.dashing = true;
		this.movement.DashCharging = true;
		this.animator.SetBool("Dashing", true);
		this.animator.SetTrigger("Dash");
		this.movement.dashChargeDuration.Trigger();
		this.dashArrow.SetArrowVisible(true);
		this.dashArrow.SetRotation(this.lookVector);
		this.dashArrow.EnableParticles(true);
		this.rigidBody2D.velocity = Vector2.zero;
		// Stays frozen until AddDashForce or CancelDash restores FreezeRotation.
		this.rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
		this.audioSource.PlayOneShot(this.sounds.dash.GetAudioClip());
	}

	/// <summary>
	/// Ends the charge. The direction is whatever the arrow shows at release, the force is deferred
	/// to the next step through the AddDashForce flag, and an area-of-effect object is attached to
	/// the body with the dash block value and the character's faction.
	/// </summary>
	private void Dash()
	{
		this.movement.DashCharging = false;
		this.movement.AddDashForce = true;
		this.movement.dashDuration.Trigger();
		this.movement.ignoreMovementInputCooldown.Trigger();
		this.dashArrow.SetArrowVisible(false);
		this.dashArrow.SetTrailVisible(true);
		this.body.SetFacingDirection(this.dashArrow.Direction);
		this.audioSource.PlayOneShot(this.sounds.dash.GetAudioClip());
		AbilityObjectAreaOfEffect ability = Instantiate(this.movement.dashAbilityObject, this.body.transform);
		ability.BlockValue = this.movement.dashBlockValue;
		ability.Faction = this.faction;

	}

	private void AddDashForce()
	{
		// The flag is cleared first, so the force is applied only once per dash. The freeze is
		// lifted even when no force is added.
		this.movement.AddDashForce = false;
		this.rigidBody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
		if (this.receiveInput && !this.movement.immobilized)
		{
			// Dash strength scales with JumpPowerModifier, like jumping.
			this.AddForce(this.dashArrow.Vector * this.movement.dashPower * this.effects.JumpPowerModifier);
		}
	}

	private void StopDash()
	{
		this.movement.dashing = false;
		// Disables dashing until the character lands, hangs or starts climbing. A dash cooldown
		// also runs.
		this.movement.DashDisabled = true;
		this.movement.dashCooldown.Trigger();
		this.dashArrow.SetTrailVisible(false);
		this.dashArrow.EnableParticles(false);
		this.animator.SetBool("Dashing", false);
	}

	/// <summary>
	/// Used when input is lost. On top of StopDash, it hides the arrow and unfreezes the body,
	/// since the charge phase may never have reached AddDashForce.
	/// </summary>
	private void CancelDash()
	{
		this.StopDash();
		this.movement.DashCharging = false;
		this.dashArrow.SetArrowVisible(false);
		this.rigidBody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
	}

	// hang
	private void TryHang()
	{
		if (this.CanStartHang())
		{
			this.StartHang();
		}
	}

	private bool CanStartHang()
	{
		// A hang starts only while falling, off cooldown, not dashing, under gravity and beside a
		// corner in the held direction.
		return !this.movement.hanging && this.movement.hangCooldown.IsComplete && !this.movement.dashing && this.MovingDown && this.HasGravity && this.CanHang();
	}

	private bool CanHang()
	{
		// Checked every step during a hang. Releasing or changing horizontal input ends the hang.
		return this.surroundingBlocks.BesideCorner(this.movement.horizontalInput, true) && !this.movement.sliding;
	}

	private void StartHang()
	{
		Debug.Log(this + " started hanging");
		this.FaceDirection(this.movement.horizontalInput);
		this.movement.hanging = true;
		this.movement.DashDisabled = false;
		// Makes the jump cooldown use 0.5 while starting to hang.
		this.movement.jumpCooldown.Reset(0.5f);
		this.rigidBody2D.velocity = Vector2.zero;
		// Snaps to the centre of the current block cell and freezes there. StopHang restores
		// FreezeRotation.
		this.rigidBody2D.position = this.surroundingBlocks.GetBlockPosition(BlockClusterPosition.Center);
		this.rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
		this.animator.SetTrigger("Hang");
		this.animator.SetBool("Hanging", true);
	}

	private void StopHang()
	{
		this.movement.hanging = false;
		this.movement.hangCooldown.Trigger();
		this.animator.SetBool("Hanging", false);
		this.rigidBody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
	}

	// slide
	private void TrySlide()
	{
		if (this.CanStartSlide())
		{
			this.StartSlide();
		}
	}

	private bool CanStartSlide()
	{
		// Sliding also needs the cell below to be non-solid, so it does not start right above a
		// floor.
		return !this.movement.sliding && this.movement.slideCooldown.IsComplete && !this.movement.dropping && this.CanSlide() && this.HasGravity && this.surroundingBlocks.BottomBlockType.IsNotSolid();
	}

	private bool CanSlide()
	{
		// Checked every step during a slide. The character must be airborne, falling and holding
		// toward an adjacent wall.
		return !this.movement.onGround && !this.movement.dashing && !this.movement.hanging && !this.movement.climbing && !this.movement.swimming && this.MovingDown && (this.IsMovingTowardsWall(Direction.Left) || this.IsMovingTowardsWall(Direction.Right));
	}

	private bool IsMovingTowardsWall(Direction direction)
	{
		return this.movement.horizontalInput == direction && this.surroundingBlocks.BesideWall(direction);
	}

	private void StartSlide()
	{
		Debug.Log(this + " started sliding " + this.movement.horizontalInput);
		this.FaceDirection(this.movement.horizontalInput);
		// The slide sound plays from the character's own AudioSource clip, and StopSlide stops it.
		this.audioSource.clip = this.sounds.slide;
		this.audioSource.Play();
		this.movement.sliding = true;
		this.animator.SetTrigger("Slide");
		this.animator.SetBool("Sliding", true);
		float xPos = this.surroundingBlocks.GetBlockPosition(BlockClusterPosition.Center).x;
		// Locks x to the cell centre and falls with gravity reduced to slideGravity times
		// GravityModifier.
		this.rigidBody2D.position = new Vector2(xPos, this.rigidBody2D.position.y);
		this.rigidBody2D.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
		this.rigidBody2D.gravityScale = this.movement.slideGravity * this.effects.GravityModifier;
		this.rigidBody2D.velocity = Vector2.zero;
	}

	private void StopSlide()
	{
		this.audioSource.Stop();
		this.movement.sliding = false;
		this.movement.slideCooldown.Trigger();
		this.animator.SetBool("Sliding", false);
		// Resets gravity to exactly 1.
		this.EnableGravity();
		this.rigidBody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
	}

	// climb
	private void TryClimb()
	{
		if (this.CanStartClimb())
		{
			this.StartClimb();
		}
	}

	private bool CanStartClimb()
	{
		// Climbing starts only from Up input in TryMove, over a ladder, off cooldown, not dashing
		// and under gravity.
		return !this.movement.climbing && !this.movement.dashing && this.movement.climbCooldown.IsComplete && this.HasGravity && this.CanClimb();
	}

	private bool CanClimb()
	{
		return this.movement.overLadder;
	}

	private bool CanClimbInDirection(Direction direction)
	{
		Vector2 centerBlockPosition = this.surroundingBlocks.GetBlockPosition(BlockClusterPosition.Center);
		// Offset from the cell centre on the axis perpendicular to the move: x for Up and Down, y
		// for Left and Right.
		float distanceFromCenter = direction.IsVertical() ? this.body.Position.x - centerBlockPosition.x : this.body.Position.y - centerBlockPosition.y;
		switch (direction)
		{
			case Direction.Left:
				return this.CanClimbOnBlocks(this.surroundingBlocks.BottomLeftBlockType, this.surroundingBlocks.LeftBlockType, this.surroundingBlocks.TopLeftBlockType, this.surroundingBlocks.PositionInDirection(this.body.Position, direction.Opposite()), distanceFromCenter);
			
			case Direction.Right:
				return this.CanClimbOnBlocks(this.surroundingBlocks.BottomRightBlockType, this.surroundingBlocks.RightBlockType, this.surroundingBlocks.TopRightBlockType, this.surroundingBlocks.PositionInDirection(this.body.Position, direction.Opposite()), distanceFromCenter);
			
			case Direction.Up:
				return this.CanClimbOnBlocks(this.surroundingBlocks.TopLeftBlockType, this.surroundingBlocks.TopBlockType, this.surroundingBlocks.TopRightBlockType, this.surroundingBlocks.PositionInDirection(this.body.Position, direction.Opposite()), distanceFromCenter);
			
			case Direction.Down:
				return this.CanClimbOnBlocks(this.surroundingBlocks.BottomLeftBlockType, this.surroundingBlocks.BottomBlockType, this.surroundingBlocks.BottomRightBlockType, this.surroundingBlocks.PositionInDirection(this.body.Position, direction.Opposite()), distanceFromCenter);
		}

		return false;
	}

	private bool CanClimbOnBlocks(BlockType negativeBlockType, BlockType neutralBlockType, BlockType positiveBlockType, bool offCenterAxis, float distanceFromCenter)
	{
		// When offCenterAxis holds, the move is allowed. Otherwise the cell straight ahead must be
		// a ladder, and if the character sits more than climbingDistance off centre, the diagonal
		// on that side must be a ladder too. With 0.2, moving Up at +0.3 needs TopRight to be a
		// ladder.
		return this.CanClimb() && (neutralBlockType == BlockType.Ladder || offCenterAxis) &&
			(offCenterAxis || ((negativeBlockType == BlockType.Ladder || !(-distanceFromCenter > this.movement.climbingDistance)) &&
			(positiveBlockType == BlockType.Ladder || !(distanceFromCenter > this.movement.climbingDistance))));
	}

	private void StartClimb()
	{
		if (this.movement.sliding)
		{
			this.StopSlide();
		}

		Debug.Log(this + " started climbing");
        animator.SetBool("Climbing", true);
		animator.SetTrigger("Climb");
		this.movement.climbing = true;
		this.movement.DashDisabled = false;
		// Drag 5 and zero gravity let the character stop when input is released.
		this.rigidBody2D.drag = 5f;
		this.EnableGravity(false);
		this.rigidBody2D.velocity = Vector2.zero;
		// A scalar of 0 is treated as 1 so StopClimb never divides by zero. The scalar must not
		// change mid-climb, or the division will not undo this multiplication.
		this.rigidBody2D.mass *= this.movement.climbingMassScalar == 0f ? 1f : this.movement.climbingMassScalar;
		// Snaps x to the ladder column and keeps the current height.
		this.rigidBody2D.position = new Vector2(this.surroundingBlocks.GetBlockPosition(BlockClusterPosition.Center).x, this.body.Position.y);
	}

	private void StopClimb()
	{
        animator.SetBool("Climbing", false);
		this.movement.climbing = false;
		this.movement.climbCooldown.Trigger();
		// Leaving a ladder restores air jumps.
		this.movement.AirJumpCount = 0;
		this.rigidBody2D.drag = 0f;
		EnableGravity(true);
		this.rigidBody2D.mass /= this.movement.climbingMassScalar == 0f ? 1f : this.movement.climbingMassScalar;
	}

	/// <summary>
	/// Pulls the position back toward cell centres on any side where ConfineMovementTo finds a
	/// non-ladder neighbour or diagonal. Velocity is zeroed only when a correction happened.
	/// </summary>
	private void ConfineMovementToLadder()
	{
		Vector2 newPlayerPos = this.rigidBody2D.position;
		if (this.surroundingBlocks.PositionInDirection(newPlayerPos, Direction.Left))
		{
			this.ConfineMovementTo(BlockType.Ladder, Axis.Horizontal, ref newPlayerPos.x, ref newPlayerPos.y, this.surroundingBlocks.LeftBlockType, this.surroundingBlocks.BottomLeftBlockType, this.surroundingBlocks.TopLeftBlockType);
		}
		else if (this.surroundingBlocks.PositionInDirection(newPlayerPos, Direction.Right))
		{
			this.ConfineMovementTo(BlockType.Ladder, Axis.Horizontal, ref newPlayerPos.x, ref newPlayerPos.y, this.surroundingBlocks.RightBlockType, this.surroundingBlocks.BottomRightBlockType, this.surroundingBlocks.TopRightBlockType);
		}

		if (this.surroundingBlocks.PositionInDirection(newPlayerPos, Direction.Down))
		{
			this.ConfineMovementTo(BlockType.Ladder, Axis.Vertical, ref newPlayerPos.y, ref newPlayerPos.x, this.surroundingBlocks.BottomBlockType, this.surroundingBlocks.BottomLeftBlockType, this.surroundingBlocks.BottomRightBlockType);
		}
		else if (this.surroundingBlocks.PositionInDirection(newPlayerPos, Direction.Up))
		{
			this.ConfineMovementTo(BlockType.Ladder, Axis.Vertical, ref newPlayerPos.y, ref newPlayerPos.x, this.surroundingBlocks.TopBlockType, this.surroundingBlocks.TopLeftBlockType, this.surroundingBlocks.TopRightBlockType);
		}

		if (newPlayerPos != this.rigidBody2D.position)
		{
			this.rigidBody2D.position = newPlayerPos;
			this.rigidBody2D.velocity = Vector2.zero;
		}
	}

	private void ConfineMovementTo(
		BlockType blocktype,
		Axis axis,
		ref float correctedPositionParallel,
		ref float correctedPositionPerpendicular,
		BlockType parallelBlockType,
		BlockType negativeDiagonalBlockType,
		BlockType positiveDiagonalBlockType
	)
	{
		Vector2 centerBlockPosition = this.surroundingBlocks.GetBlockPosition(BlockClusterPosition.Center);
		float parallelAxisPosition = axis == Axis.Horizontal ? centerBlockPosition.x : centerBlockPosition.y;
		float perpendicularAxisPosition = axis == Axis.Vertical ? centerBlockPosition.x : centerBlockPosition.y;
		// If the cell along the axis is not the given type, that coordinate snaps to the centre.
		// If only the diagonal on the leaning side is not, input decides. Horizontal-only input,
		// or both with faster x velocity, snaps the parallel coordinate. Otherwise the
		// perpendicular one snaps, and the parallel one snaps too when within climbingDistance.
		if (parallelBlockType != blocktype)
		{
			correctedPositionParallel = parallelAxisPosition;
		}
		else if ((negativeDiagonalBlockType != blocktype && correctedPositionPerpendicular < perpendicularAxisPosition) || (positiveDiagonalBlockType != blocktype && correctedPositionPerpendicular > perpendicularAxisPosition))
		{
			bool movingOnBothAxes = this.movement.horizontalInput != Direction.None && this.movement.verticalInput != Direction.None;
			bool moveOnLargerAxis = Mathf.Abs(this.rigidBody2D.velocity.x) > Mathf.Abs(this.rigidBody2D.velocity.y);
			if (this.movement.horizontalInput != Direction.None && this.movement.verticalInput == Direction.None || (movingOnBothAxes && moveOnLargerAxis))
			{
				correctedPositionParallel = parallelAxisPosition;
			}
			else if (this.movement.verticalInput != Direction.None && this.movement.horizontalInput == Direction.None || (movingOnBothAxes && !moveOnLargerAxis))
			{
				correctedPositionPerpendicular = perpendicularAxisPosition;
				if (Mathf.Abs(correctedPositionParallel - parallelAxisPosition) < this.movement.climbingDistance)
				{
					correctedPositionParallel = parallelAxisPosition;
				}
			}
		}
	}

	// drop
	protected void TryDrop()
	{
		if (this.CanDrop())
		{
			// Runs as a coroutine so the platforms can be re-collided after a delay.
			StartCoroutine(TryDropThroughBottomBlocks());
		}
	}

	private bool CanDrop()
	{
		return !this.movement.dropping;
	}

	IEnumerator TryDropThroughBottomBlocks()
	{
		// Blocks another drop until DropTimer has passed. The three cells below are handled in
		// parallel.
		this.movement.dropping = true;
		StartCoroutine(this.TryDropThroughBlock(this.surroundingBlocks.bottomLeft));
		StartCoroutine(this.TryDropThroughBlock(this.surroundingBlocks.bottom));
		StartCoroutine(this.TryDropThroughBlock(this.surroundingBlocks.bottomRight));
		yield return new WaitForSeconds(this.DropTimer);
		this.movement.dropping = false;
	}

	IEnumerator TryDropThroughBlock(Block block)
	{
		// Only Platform blocks can be dropped through. Other or missing cells are skipped.
		if (block != null && block.blockType == BlockType.Platform)
		{
			AudioSourceManager.Instance.PlaySound(this.sounds.drop.GetAudioClip(), this.transform.position, 0.2f);
			yield return StartCoroutine(this.DropThroughBlock(block));
		}
	}

	IEnumerator DropThroughBlock(Block block)
	{
		if (block != null)
		{
			Collider2D blockCollider = block.GetComponent<Collider2D>();
			if (blockCollider != null)
			{
				// Collision with the platform is ignored for DropTimer seconds and then restored.
				this.IgnoreCollision(blockCollider, true);
				yield return new WaitForSeconds(this.DropTimer);
				this.IgnoreCollision(blockCollider, false);
			}
		}
	}

	private float DropTimer
	{
		get
		{
			// Lower gravity gives a longer drop window. A dropTimer of 0.3 with modifier 0.5 gives
			// 0.6 seconds. A modifier of 0 uses the raw timer.
			return this.effects.GravityModifier == 0 ? this.movement.dropTimer : this.movement.dropTimer / this.effects.GravityModifier;
		}
	}

	// slam
	private void TrySlam()
	{
		if (this.CanStartSlam())
		{
			this.StartSlam();
		}
	}

	protected virtual bool CanStartSlam()
	{
		return this.movement.CanStartSlam && this.HasGravity;
	}

	private bool CanSlam()
	{
		// The slam continues during the upward pop, and afterwards while the character is still
		// falling. Touching ground or rising ends it through StopSlam.
		return !this.movement.onGround && (this.movement.slamPopDuration.IsRunning || (this.movement.slamPopDuration.IsComplete && this.GetVelocity().y < 0));
	}

	protected virtual void OnStartSlam()
	{
	}

	private void StartSlam()
	{
		this.movement.slamming = true;
		this.movement.slamPopDuration.Trigger();
		this.animator.SetTrigger("Slam");
		this.animator.SetBool("Slamming", true);
		// Clears horizontal speed and sets a vertical pop scaled by GravityModifier.
		this.rigidBody2D.velocity = new Vector2(0, this.movement.slamPop * this.effects.GravityModifier);
		this.audioSource.PlayOneShot(this.sounds.slamStart);
		this.OnStartSlam();
	}

	private void StopSlam()
	{
		this.movement.slamming = false;
		this.body.SpawnSlamLandEffect();
		this.movement.slamCooldown.Trigger();
		this.movement.dropCooldown.Trigger();
		this.animator.SetBool("Slamming", false);
		// Ends with a small bounce of half the pop and spawns an area-of-effect object half a unit
		// below, parented to the character.
		this.rigidBody2D.velocity = new Vector2(0, this.movement.slamPop / 2f);
		AbilityObjectAreaOfEffect ability = Instantiate(this.movement.slamAbilityObject, this.transform.position + Vector3.down * 0.5f, Quaternion.identity, this.transform);
		this.audioSource.PlayOneShot(this.sounds.slam.GetAudioClip());
		ability.BlockValue = this.movement.slamBlockValue;
		ability.Faction = this.faction;
	}

	// swim
	private bool CanSwim()
	{
		return this.movement.inWater;
	}

	private void StartSwim()
	{
		Debug.Log(this + " started swimming");
		this.movement.swimming = true;
		this.animator.SetTrigger("Swim");
		this.animator.SetBool("Swimming", true);		
		// Sets an absolute mass, not a multiplier. StopSwim sets defaultMass, not the previous
		// mass.
		this.rigidBody2D.mass = this.movement.swimMass;
		this.EnableGravity(false);
	}

	private void StopSwim()
	{
		this.movement.swimming = false;
		this.animator.SetBool("Swimming", false);
		this.rigidBody2D.mass = defaultMass;
		this.EnableGravity(true);
	}

	private Vector2 GetSwimmingJumpBoost()
	{
		// The boost grows with how much heavier swimMass is than defaultMass. Power 10, scalar 0.5
		// and swimMass 3 give 10 × 0.5 × 2 = 10 upward. Equal masses give no boost.
		return Vector2.up * this.movement.jumpPower * this.movement.swimJumpBoostScalar * (this.movement.swimMass / defaultMass - 1f);
	}

	// float
	private bool CanFloat()
	{
		// Floating lasts as long as the low-gravity powerup is held, and it is suspended in water.
		return this.effects.HasPowerup(PowerupEffect.LowGravity) && !this.movement.swimming;
	}

	private void StartFloat()
	{
		// Only sets the flag. UpdateMovement applies the gravity every step.
		Debug.Log("Start Float: " + this.effects.GravityModifier);
		this.movement.floating = true;
    }

	private void StopFloat()
	{
		// StopFloat resets gravity to exactly 1.
		this.EnableGravity();
		this.movement.floating = false;
	}

    // flee
    protected virtual bool ShouldStartFlee(bool feared)
    {
        return feared && !this.movement.fleeing;
    }

    protected virtual void StartFlee()
    {
        this.movement.fleeing = true;
        animator.SetTrigger("Flee");
        animator.SetBool("Fleeing", true);
    }

    protected virtual void Flee(bool feared)
    {
		// Each time the flee cooldown completes, random horizontal and vertical inputs are picked
		// and the cooldown restarts.
		this.movement.fleeCooldown.Update();
        if (this.movement.fleeCooldown.IsComplete)
        {
			this.movement.horizontalInput = AxisExtensionMethods.GetRandomDirection(Axis.Horizontal);
			this.movement.verticalInput = AxisExtensionMethods.GetRandomDirection(Axis.Vertical);
			this.movement.fleeCooldown.Trigger();
        }
    }

    protected virtual bool ShouldStopFlee(bool feared)
    {
        return !feared && this.movement.fleeing;
    }

    protected virtual void StopFlee()
    {
        this.movement.fleeing = false;
        animator.SetBool("Fleeing", false);
    }

	// Abilities
	public virtual void SwitchFactions()
	{
	}

	/// <summary>
	/// Returns a new array of the same length with clones under the Abilities child. Null entries
	/// stay null.
	/// </summary>
	protected Ability[] InstantiateAbilities(Ability[] abilities)
	{
		Ability[] instances = new Ability[abilities.Length];
		for (int i = 0; i < abilities.Length; i++)
		{
			if (abilities[i] != null)
			{
				instances[i] = UnityEngine.Object.Instantiate(abilities[i], this.abilitiesTransform);
			}
		}

		return instances;
	}

	private void ClearAbilities()
	{
		foreach (Ability ability in this.abilities)
		{
			if (ability != null)
			{
				UnityEngine.Object.Destroy(ability.gameObject);
			}
		}

		this.abilities = new Ability[0];
	}

	public virtual void SetAbilities(Ability[] abilities)
	{
		// Old clones are destroyed only when a different array is passed in.
		if (this.abilities != abilities)
		{
			this.ClearAbilities();
		}

		this.abilities = this.InstantiateAbilities(abilities);
		// New clones get the current base damage right away.
		this.UpdateAbilityDamage();
	}

	protected void UpdateAbilityDamage()
	{
		// The damage is copied into each ability's value, so a change of level takes effect only
		// when this runs again.
		this.combat.basicMeleeAbility.value = this.BaseAbilityDamage;
		this.combat.basicProjectileAbility.value = this.BaseAbilityDamage;
		foreach (Ability ability in this.abilities)
		{
			if (ability != null && ability.useBaseDamage)
			{
				ability.value = this.BaseAbilityDamage;
			}
		}
	}

    protected virtual int BaseAbilityDamage
    {
        get
        {
			// Base damage equals the level. It also raises the Power attribute's minimum in
			// GetUnmodifiedAttributeValue.
			return this.level;
        }
    }

    public virtual float BaseDamagePerSecond
    {
        get
        {
            // For example, level 10 with a basic cooldown of 0.5 seconds gives 20 per second.
            return (float)this.BaseAbilityDamage / this.combat.basicAbilityCooldown.duration;
        }
    }

	private void UpdateCombat()
	{
		this.combat.exitCombatTimer.Update();
		this.combat.abilityGlobalCooldown.Update();
		// BasicAbilitySpeedModifier makes the basic cooldown run faster or slower.
		this.combat.basicAbilityCooldown.Update(this.effects.BasicAbilitySpeedModifier);
		// Combat ends automatically once the exit timer, which EnterCombat restarts on every hit,
		// runs out.
		if (this.combat.inCombat && this.combat.exitCombatTimer.IsComplete && this.combat.exitCombatTimer.HasDuration)
		{
			this.ExitCombat();
		}
	}

	public virtual void EnterCombat()
	{
		if (!this.combat.inCombat)
		{
			this.combat.inCombat = true;
			// The "!" text appears only on entry, but the timer restarts on every call.
			this.SpawnCombatText("!", CombatTextType.Dodge);
		}
		this.combat.exitCombatTimer.Trigger();
	}

	protected void ExitCombat()
	{
		// While canExitCombat is false, the character stays in combat.
		if (this.combat.inCombat && this.combat.canExitCombat)
		{
			this.combat.inCombat = false;
			this.SpawnCombatText("-!-", CombatTextType.Dodge);
		}
	}

	private bool CanUseAbility(Ability ability)
	{
		// Null abilities, disabled input, the global cooldown, silence (unless the ability ignores
		// it) and movement state can each block a cast.
		return ability != null && this.receiveInput && this.combat.abilityGlobalCooldown.IsComplete && this.effects.CanUseAbility(ability.ignoreSilence) && this.movement.CanUseAbility;
	}

	protected bool CanUseBasicAbility()
	{
		return this.combat.basicAbilityCooldown.IsComplete && this.combat.abilityGlobalCooldown.IsComplete;
	}

    protected virtual void TryUseBasicAbility()
    {
        if (this.CanUseBasicAbility())
		{
			// The cast is delayed by a quarter of the effective cooldown so it lines up with the
			// animation. The basic cooldown restarts here whether or not the coroutine goes on to
			// cast.
			StartCoroutine(TryUseAbility(this.combat.BasicAbility, this.QuarterAbilitySpeed));
			this.combat.basicAbilityCooldown.Trigger();
		}
    }

	/// <summary>
	/// Cooldowns are triggered before the delay, so repeat calls during the wind-up are refused. An
	/// ability that fails IsReady does nothing, and it does not reach CannotUseAbility.
	/// </summary>
	public IEnumerator TryUseAbility(Ability ability, float delay = 0f) {
		if (CanUseAbility(ability)) {
			if (ability.IsReady) {
                this.audioSource.PlayOneShot(this.sounds.ability.GetAudioClip());
				ability.cooldown.Trigger();
				if (!ability.ignoreGlobalCooldown)
				{
					this.combat.abilityGlobalCooldown.Trigger();
				}
				
				TriggerAbilityAnimation(ability);

				// leave hanging if hanging
				if (this.movement.hanging)
				 {
				 	StopHang();
				 }
				
				// wait for ability animation to begin
				yield return new WaitForSeconds(delay);
				
				AbilityObject ao = ability.GetAbilityObjectInstance(this.transform);
				ao.Caster = this;
				ao.Faction = this.faction;
				// Value = (value + powerScalar × Power) × the modifier for the value type. For
				// example, 10 + 0.01 × 1000 = 20 before the modifier.
				ao.Value = (ability.value + ability.powerScalar * this.GetModifiedAttributeValue(AttributeType.Power)) * this.effects.GetAbilityValueModifier(ability.valueType);
				ao.CritChance = this.GetModifiedAttributeValue(AttributeType.Crit);
				ao.InstantKill = this.effects.HasPowerup(PowerupEffect.OneShotKill);
				ao.transform.position = this.GetAbilityPosition(ability.type, ability.AbilityObjectOffset);

				if (ao is AbilityObjectDirectional)
				{
					((AbilityObjectDirectional)ao).SetDirection(this.aimVector);
				}
				
				if (ao is AbilityObjectCollider)
				{
					((AbilityObjectCollider)ao).BlockValue = ability.BlockValue;
				}
				
				if (ability.type == AbilityType.Projectile)
				{
					AbilityObjectProjectile abilityObjectProjectile = (AbilityObjectProjectile)ao;
					abilityObjectProjectile.SetGravity(this.combat.projectileGravity);
					abilityObjectProjectile.SetVelocity(this.aimVector * this.combat.projectileSpeed);
					// A projectile ignores its caster's colliders, so it does not hit the
					// character on spawn.
					this.IgnoreCollision(abilityObjectProjectile.Collider, true);
				}
				else if (ability.type == AbilityType.AreaOfEffect)
				{
					if (ability.behavior == AbilityBehavior.Beneficial)
					{
						// Beneficial area effects and all self abilities are applied to the caster
						// immediately through GetHitByAbility.
						GetHitByAbility(ao);
					}
				}
				else if (ability.type == AbilityType.Self)
				{
					ao.SetSprite(ability.icon);
					GetHitByAbility(ao);
				}
			}
		}
		// cannot use ability due to silence, cooldown, etc.
		else if (ability != null)
		 {
		 	// Called only when the ability is set but blocked, never for a null ability.
		 	CannotUseAbility();
		 }
	}

	protected virtual void CannotUseAbility()
	{
	}

	private float GetRandomAbilityValueScalar()
	{
		// A uniform scalar in [1 − v, 1 + v]. A variation of 0.1 gives 0.9 to 1.1.
		return 1f + ((UnityEngine.Random.value * this.combat.abilityValueVariation * 2f) - this.combat.abilityValueVariation);
	}

	private void TryAbilityPop(Ability ability)
	{
		if (ability.type == AbilityType.Projectile && !this.movement.onGround)
		{
			this.SetVelocity(Axis.Vertical, 0);

			this.AddForce((new Vector3(this.lookVector.y < 0 ? this.lookVector.x : 0, Mathf.Sign(this.lookVector.y)) * (this.lookVector.y > 0 ? this.movement.abilityPop : this.movement.abilityPop * this.movement.abilityPopMinSpeed)));
		}
	}

	protected float QuarterAbilitySpeed
	{
		get
		{
			// A quarter of the effective basic cooldown. A duration of 1 with modifier 2 gives
			// 0.125 seconds.
			return this.combat.basicAbilityCooldown.duration / effects.BasicAbilitySpeedModifier / 4f;
		}
	}

	/// <summary>
	/// AttackSpeed is the ratio of the slow weapon speed to the effective cooldown, so faster
	/// attacks play faster. Directional attacks alternate hands unless oneHandAttack is set, and
	/// everything else uses "Cast".
	/// </summary>
	protected virtual void TriggerAbilityAnimation(Ability ability)
	{
		// animation
		animator.SetFloat("AttackSpeed", WeaponSpeed.Slow.GetValue() / (this.combat.basicAbilityCooldown.duration / effects.BasicAbilitySpeedModifier));
		if (ability.type.IsDirectional())
		{
			if (!attackOffHand || oneHandAttack)
			{
				animator.SetTrigger("AttackOneHand");
			}
			else
			{
				animator.SetTrigger("AttackOffHand");
			}
			attackOffHand = !attackOffHand;
		}
		else
		{
            animator.SetTrigger("Cast");
        }
    }

    protected Vector3 GetAbilityPosition(AbilityType abilityType, float offset = 0f)
    {
		if (abilityType.IsDirectional())
        {
            // Directional abilities spawn at basicAbilityRadius plus offset along lookVector,
            // pulled back to the first level collider in between.
            return this.GetLinecastPosition(this.body.Position + (this.lookVector * (this.combat.basicAbilityRadius + offset)));
        }
		else if (abilityType == AbilityType.Self)
		{
            // Self abilities spawn at the combat text anchor.
            return this.combat.combatTextSpawner.transform.position;
        }
		else
        {
            return this.body.Position;
        }
    }

	protected Vector3 GetLinecastPosition(Vector3 position)
    {
        // The mask excludes characters and similar layers, so only level geometry shortens the
        // spawn distance.
        RaycastHit2D hit = Physics2D.Linecast(this.body.Position, position, this.layerMask);
        if (hit.collider != null)
        {
            return hit.point;
        }

        return position;
    }

	// EVENTS
    
	private bool RollForChance(float chance)
	{
		// A chance of 0 never succeeds. A chance of 0.25 succeeds about a quarter of the time.
		return UnityEngine.Random.value < chance;
	}

	// called by ability objects
	public bool OnCollisionWithAbility(AbilityObject ability, Vector2 forceDirection, float force)
	{
		// Returns false when the character is dead or the ability is dodged. Returns true when the
		// ability is reflected or lands.
		if (this.dead) return false;

		EnterCombat();
		
		if (this.effects.Reflecting)
		{
			// A reflected ability is never reflected again, so two reflecting characters cannot
			// bounce it forever. It still returns true.
			if (!ability.Reflected)
			{
				this.Reflect(ability, forceDirection, force);
			}
			return true;
		}
		else if (!this.effects.Immobilized && this.RollForChance(this.GetModifiedAttributeValue(AttributeType.Dodge)))
		{
			this.Dodge();
			return false;
		}

		// Knockback is applied before damage, so Death can aim the debris along this hit's
		// direction.
		this.AddForce(forceDirection, force);
		this.GetHitByAbility(ability);
		return true;
	}

	private void Reflect(AbilityObject ability, Vector2 forceDirection, float force)
	{
		ability.Reflected = true;
		ability.Faction = this.faction;
		// The ability takes the reflector's faction and hits its caster with the reversed
		// knockback direction.
		ability.Caster.OnCollisionWithAbility(ability, -forceDirection, force);
		this.audioSource.PlayOneShot(this.sounds.reflect.GetAudioClip());
	}

	private void Dodge()
	{
		this.animator.SetTrigger("Dodge");
		this.SpawnCombatText("Dodge", CombatTextType.Dodge);
		this.audioSource.PlayOneShot(this.sounds.dodge.GetAudioClip());
	}

	private void GetHitByAbility(AbilityObject ability)
	{
		bool crit = this.RollForChance(ability.CritChance);
		// A crit multiplies the value, and every hit is then scaled by the random variation. Value
		// 20, crit multiplier 2 and scalar 1.05 give 42.
		float abilityValue = (crit ? ability.Value * this.combat.critMultiplier : ability.Value) * this.GetRandomAbilityValueScalar();

        float abilityValueEffective = abilityValue;
        switch (ability.ValueType)
        {
            case AbilityValueType.Damage:
                // For damage, effects receive the health actually removed as the effective value.
                // For healing they get the raw value.
                abilityValueEffective = this.TakeDamage(abilityValue, crit, ability.InstantKill);
                break;
            case AbilityValueType.Healing:
				this.Heal(Mathf.RoundToInt(abilityValue));
                break;
        }

        this.ApplyAbilityEffects(ability, abilityValue, abilityValueEffective);
    }

    private void ApplyAbilityEffects(AbilityObject ability, float abilityValue, float abilityValueEffective)
    {
        if (ability.Effects != null)
        {
            for (int i = 0; i < ability.Effects.Count; i++)
            {
                // Effects are skipped on a target that this hit killed, unless they ignore death.
                if (this.Alive || ability.Effects[i].IgnoresDeath)
                {
                    if (ability.Effects[i].ShouldApply)
                    {
                        this.ApplyAbilityEffect(ability.Effects[i].abilityEffect, true, abilityValue, abilityValueEffective, ability.Caster);
                    }
                }
            }
        }
    }

	protected void ApplyAbilityEffect(AbilityEffect abilityEffect, bool newApplication = true, float abilityValue = 0, float abilityValueEffective = 0, Character caster = null)
	{
		// A new effect is cloned under the Effects child, bound to caster and target, applied, and
		// shown on the health bar. Otherwise the existing one is reapplied with the value modified
		// for this target.
		if (this.effects.CanAdd(abilityEffect))
		{
			AbilityEffect newEffect = Instantiate(abilityEffect, this.effects.transform);
			newEffect.SetCaster(caster);
			newEffect.SetTarget(this);

			if (newApplication)
			{
				newEffect.ModifyValue(abilityValue, abilityValueEffective);
			}
			else
			{
				// Stolen effects keep their remaining percent instead of taking a new value.
				newEffect.SetPercent(abilityEffect.Percent);
			}
			newEffect.Apply();
			this.effects.Add(newEffect);
			this.healthBar.AddAbilityEffectIcon(newEffect);

			Journal.Instance.TriggerJournalEvent(JournalCategoryType.AbilityEffect, newEffect);
		}
		else
		{
			this.effects.TryReapply(abilityEffect, abilityEffect.GetModifiedValue(abilityValue, abilityValueEffective, this));
		}
	}

	public void TryStealAbilityEffects(Character targetCharacter, AbilityBehavior abilityBehavior, float chance)
	{            
		// Each matching effect is rolled independently. A success copies it to this character and
		// removes it from the target.
		foreach (AbilityEffect abilityEffect in targetCharacter.effects.abilityEffects)
		{
			if ( abilityEffect.abilityBehavior == abilityBehavior && UnityEngine.Random.value < chance)
			{
				this.ApplyAbilityEffect(abilityEffect, false);
				abilityEffect.Remove();
			}
		}
	}

	// combat text
	public void SpawnCombatText(string text, CombatTextType type = CombatTextType.Info)
	{
		this.combat.combatTextSpawner.Spawn(text, type);
	}

	protected void SpawnExperienceCombatText(int experienceValue)
	{
		this.SpawnCombatText(string.Format("XP: {0}", experienceValue), CombatTextType.Xp);
	}

	public ScaledAttributes GetModifiedAttributes()
	{
		return new ScaledAttributes(
			this.GetModifiedAttributeValue(AttributeType.Health),
			this.GetModifiedAttributeValue(AttributeType.Armor),
			this.GetModifiedAttributeValue(AttributeType.Crit),
			this.GetModifiedAttributeValue(AttributeType.Dodge),
			this.GetModifiedAttributeValue(AttributeType.Power)
		);
	}

	public ScaledAttributes GetUnmodifiedAttributes()
	{
		return new ScaledAttributes(
			this.GetUnmodifiedAttributeValue(AttributeType.Health).GetValue(),
			this.GetUnmodifiedAttributeValue(AttributeType.Armor).GetValue(),
			this.GetUnmodifiedAttributeValue(AttributeType.Crit).GetValue(),
			this.GetUnmodifiedAttributeValue(AttributeType.Dodge).GetValue(),
			this.GetUnmodifiedAttributeValue(AttributeType.Power).GetValue()
		);
	}

	private float GetModifiedAttributeValue(AttributeType attributeType)
	{
		if (this.effects != null)
		{
			// Raw and scalar modifiers from active effects are combined by AttributeValue. Without
			// effects the value is 0.
			return this.GetUnmodifiedAttributeValue(attributeType).GetValue(this.effects.GetRawAttributeModifier(attributeType), this.effects.GetScalarAttributeModifier(attributeType));
		}
		else
		{
			return 0f;
		}
	}
	
	private AttributeValue GetUnmodifiedAttributeValue(AttributeType attributeType)
	{
		if (this.effects == null)
		{
			return new AttributeValue(0f, 1f);
		}
		else
		{
			// Percent-based attributes come from GetPercent. Health adds BaseHealth on top of the
			// attribute.
			float attributeValue = attributeType.IsPercentBased() ? this.attributes.GetPercent(attributeType) : this.attributes.GetValue(attributeType);

			// base health is modified by level
			float bonusAttributeValue = attributeType == AttributeType.Health ? this.BaseHealth : 0f;

			// Power gets a minimum of 1000 + 2 × BaseAbilityDamage, so level 10 gives 1020. Every
			// other attribute gets a minimum of 1.
			float minimumValue = attributeType == AttributeType.Power ? 1000 + (this.BaseAbilityDamage * 2) : 1f;
			return new AttributeValue(attributeValue + bonusAttributeValue, minimumValue);
		}
	}

	public static float LevelPercent(int level)
	{
		// Level 50 gives 0.5, and level 1 gives 0.01.
		return (float)level / Character.maxLevel;
	}
	
	public IEnumerator WaitForAnimation(string animationName, CharacterAnimationLayer layer = CharacterAnimationLayer.Base)
	{
        // Yields until the animator extension reports that the named animation trigger has played
        // on that layer.
        yield return StartCoroutine(this.animator.WaitForTrigger(animationName, (int)layer));
	}
}
