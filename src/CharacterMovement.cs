/*
 * Holds movement tuning and per-frame state for one character. Update is called with the body, the
 * surrounding blocks and the rigidbody. It ticks the movement cooldowns, copies ground, water,
 * ladder, edge, corner and wall contact into public flags, and derives movement directions and
 * skidding from velocity. The Can properties and ShouldLockHandAngle then combine those flags with
 * action flags such as dashing, slamming or hanging that are set elsewhere. Speed and MaxSpeed
 * scale the tuned speeds by walking, swimming and SpeedScalar.
 */
using UnityEngine;

[System.Serializable]
public class CharacterMovement
{
    public float runSpeed;
    public float maxSpeed;
    public float walkScalar;
    public float movementDeadzone;
    public RandomCooldown fleeCooldown;
    public Cooldown ignoreMovementInputCooldown;
    public bool groundRequiredForJump;
    public float jumpPower;
    public float jumpSidePop;
    public float jumpWallPop;
    public int airJumps;
    public Cooldown jumpCooldown;
    public float abilityPop;
    public float abilityPopMinSpeed;
    public Vector2 bumpPower;
    public Cooldown bumpCooldown;
    public float bumpMinAngle;
    public float bumpSidePop;
    public float dashPower;
    public int dashBlockValue;
    public Cooldown dashChargeDuration;
    public Cooldown dashDuration;
    public RandomCooldown dashCooldown;
    public AbilityObjectAreaOfEffect dashAbilityObject;
    public float slamPop;
    public int slamBlockValue;
    public RandomCooldown slamCooldown;
    public Cooldown slamPopDuration;
    public AbilityObjectAreaOfEffect slamAbilityObject;
    public float climbingMassScalar;
    public float climbingDistance;
    public Cooldown climbCooldown;
    public Cooldown hangCooldown;
    public float slideGravity;
    public Cooldown slideCooldown;
    public float dropTimer;
    public Cooldown dropCooldown;
    public float swimMass;
    public float swimSpeed;
    public float swimJumpBoostScalar;
    public bool onGround;
    public bool overLadder;
    public bool inWater;
    public bool atWaterSurface;
    public bool abovePlatform;
    public bool belowSolidBlock;
    public bool besideEdgeLeft;
    public bool besideEdgeRight;
    public bool besideCornerLeft;
    public bool besideCornerRight;
    public bool besideWallLeft;
    public bool besideWallRight;
    public bool immobilized;
    public bool climbing;
    public bool hanging;
    public bool dropping;
    public bool sliding;
    public bool slamming;
    public bool swimming;
    public bool skidding;
    public bool floating;
    public bool dashing;
    public bool walking;
    public bool fleeing;
    public Direction horizontalInput;
    public Direction horizontalDirection;
    public Direction verticalInput;
    public Direction verticalDirection;

    public const float DefaultSpeedScalar = 1.0f;
    public const float MinRunSpeed = 14;
    public const float MaxRunSpeed = 60;

    /// <summary>
    /// An auto-property starts at 0, so Speed and MaxSpeed read 0 until SpeedScalar is assigned,
    /// for example to DefaultSpeedScalar.
    /// </summary>
    public float SpeedScalar { get; set; }
    public bool JumpPressed { get; set; }
    public int AirJumpCount { get; set; }
    public bool DashCharging { get; set; }
    public bool DashDisabled { get; set; }
    public bool AddDashForce { get; set; }

    public float Speed
    {
        // Swimming takes precedence over walking. With runSpeed 20, walkScalar 0.5 and SpeedScalar
        // 1.2, a walking character gets 12, while a swimming one gets swimSpeed times 1.2.
        get { return ((swimming ? swimSpeed : (walking ? runSpeed * walkScalar : runSpeed)) * SpeedScalar); }
    }

    public float MaxSpeed
    {
        // Unlike Speed, this does not take swimming into account.
        get { return ((walking ? maxSpeed * walkScalar : maxSpeed) * SpeedScalar); }
    }

    public void Update(CharacterBody body, BlockCluster surroundingBlocks, Rigidbody2D rigidbody2D)
    {
        jumpCooldown.Update();
        bumpCooldown.Update();
        climbCooldown.Update();
        hangCooldown.Update();
        slideCooldown.Update();
        dropCooldown.Update();
        ignoreMovementInputCooldown.Update();
        dashChargeDuration.Update();
        dashDuration.Update();
        dashCooldown.Update();
        slamCooldown.Update();
        slamPopDuration.Update();

        // Reading OnGround here also refreshes the body's cached ground flag, which its effect
        // spawns use.
        onGround = body.OnGround;
        inWater = surroundingBlocks.InWater;
        atWaterSurface = surroundingBlocks.AtWaterSurface;
        overLadder = surroundingBlocks.OverLadder;
        abovePlatform = surroundingBlocks.AbovePlatform;
        belowSolidBlock = surroundingBlocks.BelowSolidBlock;
        besideEdgeLeft = surroundingBlocks.BesideEdge(Direction.Left);
        besideEdgeRight = surroundingBlocks.BesideEdge(Direction.Right);
        besideCornerLeft = surroundingBlocks.BesideCorner(Direction.Left);
        besideCornerRight = surroundingBlocks.BesideCorner(Direction.Right);
        besideWallLeft = surroundingBlocks.BesideWall(Direction.Left);
        besideWallRight = surroundingBlocks.BesideWall(Direction.Right);

        verticalDirection = GetMovementDirection(Axis.Vertical, rigidbody2D);
        horizontalDirection = GetMovementDirection(Axis.Horizontal, rigidbody2D);
        // Any mismatch between input and actual movement counts as skidding, including no input
        // while still moving. For example, moving Right with horizontalInput None gives true.
        skidding = onGround && horizontalDirection != Direction.None && horizontalInput != horizontalDirection;
    }

    private Direction GetMovementDirection(Axis axis, Rigidbody2D rigidbody2D)
    {
        float velocity = axis == Axis.Horizontal ? rigidbody2D.velocity.x : rigidbody2D.velocity.y;
        // A velocity inside the deadzone on either side reports None. With a deadzone of 0.1,
        // -0.05 gives None and -0.2 gives Left or Down.
        if(velocity < -movementDeadzone)
        {
            return axis == Axis.Horizontal ? Direction.Left : Direction.Down;
        }
        else if(velocity > movementDeadzone)
        {
            return axis == Axis.Horizontal ? Direction.Right : Direction.Up;
        }
        return Direction.None;
    }

    public bool CanUseAbility
    {
        get { return !slamming && !dashing; }
    }

    public bool CanMove
    {
        // Input stays blocked until ignoreMovementInputCooldown completes, and for the whole of a
        // slam.
        get { return ignoreMovementInputCooldown.IsComplete && !slamming; }
    }

    public bool CanJump
    {
        get
        {
            // Swimming bypasses the ground requirement and the air-jump limit, except at the water
            // surface. Air jumps stop once AirJumpCount reaches airJumps. Hanging, sliding and
            // climbing always allow the jump off the ledge, wall or ladder that TryJump handles.
            return jumpCooldown.IsComplete &&
                   !dashing &&
                   !slamming &&
                   ((hanging || sliding || climbing) ||
                   !(groundRequiredForJump && !onGround && !swimming) &&
                   !(!onGround && !swimming && AirJumpCount >= airJumps) &&
                   !(swimming && atWaterSurface));
        }
    }

    public bool CanDrop
    {
        get
        {
            // A drop needs ground contact, climbing or hanging, as well as no immobilization and a
            // finished drop cooldown.
            return (onGround || climbing || hanging) && !immobilized && dropCooldown.IsComplete;
        }
    }

    public bool ShouldLockHandAngle
    {
        get { return climbing || hanging || sliding || swimming || slamming || dashing; }
    }

    public bool CanStartDash
    {
        // Unlike CanStartSlam, this does not check hanging, dropping or slamming.
        get { return !dashing && !DashDisabled && dashCooldown.IsComplete && !swimming && !immobilized && !fleeing; }
    }

    public bool CanStartSlam
    {
        get { return !slamming && slamCooldown.IsComplete && !swimming && !immobilized && !hanging && !dropping && !dashing && !fleeing; }
    }

    public bool CanInteract
    {
        // Interaction requires ground contact and no horizontal input, whatever the current
        // velocity.
        get { return onGround && horizontalInput == Direction.None; }
    }
}
