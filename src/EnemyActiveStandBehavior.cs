/// <summary>
/// Six stand behaviors for an enemy, LookAround first as the default.
/// </summary>
public enum EnemyActiveStandBehavior
{
    LookAround,
    ScratchArmpit,
    ScratchHead,
    ScratchButt,
    FlipWeapon,
    Fart
}
