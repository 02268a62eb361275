/// <summary>
/// Four tiers, with Tier1 as value 0 through Tier4 as 3.
/// </summary>
public enum Tier
{
    Tier1,
    Tier2,
    Tier3,
    Tier4
}
