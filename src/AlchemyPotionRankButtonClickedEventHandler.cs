/// <summary>
/// Callback signature carrying the AlchemyPotionRank of the clicked rank button.
/// </summary>
public delegate void AlchemyPotionRankButtonClickedEventHandler(AlchemyPotionRank rank);
