/// <summary>
/// Callback signature carrying the AlchemyPotion whose entry was clicked.
/// </summary>
public delegate void AlchemyPotionEntryClickedEventHandler(AlchemyPotion alchemyPotion);
