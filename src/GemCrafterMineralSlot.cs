/// <summary>
/// Mineral-only item slot; the mineral combiner uses it as its output.
/// </summary>
public class GemCrafterMineralSlot : ItemSlot<Mineral> {

}
