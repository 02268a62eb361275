/// <summary>
/// Gem-only item slot; the gem combiner uses it as its output slot.
/// </summary>
public class GemCrafterGemSlot : ItemSlot<Gem> {

}
