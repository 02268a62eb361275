/// <summary>
/// Active enemy behaviors Sleep, Stand, Patrol and Wander, plus Random.
/// </summary>
public enum EnemyActiveBehavior
{
    Sleep,
    Stand,
    Patrol,
    Wander,
    Random
}
