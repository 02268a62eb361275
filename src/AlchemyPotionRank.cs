/// <summary>
/// Five alchemy potion ranks, Rank1 as 0 up to Rank5 as 4.
/// </summary>
public enum AlchemyPotionRank
{
    Rank1,
    Rank2,
    Rank3,
    Rank4,
    Rank5
}
