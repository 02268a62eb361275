/// <summary>
/// Wisp passes each name to Animator.SetTrigger as text, so every name must match a trigger in the
/// animator.
/// </summary>
public enum WispAnimation
{
    Stop,
    Walk,
    Jump,
    DoubleJump,
    Hang,
    Drop,
    PlatformJump,
    Climb,
    HealthInventory,
    EquipmentJournal,
    Interact,
    Item,
    Slide,
    Slam,
    WallJump,
    Dash,
    BasicAbility,
    Introduction,
    Meteor
}
