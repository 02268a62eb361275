/// <summary>
/// Journal categories: Enemy, Block, Achievement and AbilityEffect.
/// </summary>
public enum JournalCategoryType
{
    Enemy,
    Block,
    Achievement,
    AbilityEffect
}
