/// <summary>
/// Six enemy states, from Inactive through Active, Chase, Channel, Flee to Dead.
/// </summary>
public enum EnemyState
{
    Inactive,
    Active,
    Chase,
    Channel,
    Flee,
    Dead
}
