/// <summary>
/// Gem crafter messages: Default, NotEnoughGems or NoGemSockets.
/// </summary>
public enum GemCrafterMessage
{
    Default,
    NotEnoughGems,
    NoGemSockets
}
