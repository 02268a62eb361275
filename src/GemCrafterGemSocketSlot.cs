/// <summary>
/// Gem slot with a background item, used by each gem socket row.
/// </summary>
public class GemCrafterGemSocketSlot : BackgroundItemSlot<Gem> {

}
