/// <summary>
/// How an enemy attacks, as the journal shows it. Matches the Melee and Projectile basic ability
/// types the enemy uses.
/// </summary>
public enum EnemyAttackType
{
    Melee,
    Projectile
}
