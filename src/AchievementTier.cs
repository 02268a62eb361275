/// <summary>
/// Achievement tiers; NoTier is zero, followed by Tier1 to Tier5.
/// </summary>
public enum AchievementTier
{
    NoTier,
    Tier1,
    Tier2,
    Tier3,
    Tier4,
    Tier5
}
