/// <summary>
/// Callback signature carrying the DungeonTier whose button was clicked.
/// </summary>
public delegate void DungeonTierButtonClicked(DungeonTier tier);
