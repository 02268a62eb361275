/// <summary>
/// How an enemy moves, as the journal shows it. Same members as EnemyMovementType, which the enemy
/// itself carries.
/// </summary>
public enum EnemyType
{
    Walker,
    Flyer
}
