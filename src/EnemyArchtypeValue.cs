/// <summary>
/// Lowercase archetype levels low, average and high, valued 0 to 2.
/// </summary>
public enum EnemyArchtypeValue
{
    low,
    average,
    high
}
