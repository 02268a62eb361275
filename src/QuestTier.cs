/// <summary>
/// Quest difficulty tiers, whose numeric order SetIcon and ToValue rely on.
/// </summary>
public enum QuestTier
{
    tier1,
    tier2,
    tier3
}
