/// <summary>
/// Transmuter cauldron animation layers: BaseLayer at index 0, Equipment at 1.
/// </summary>
public enum TransmuterCauldronAnimationLayer
{
    BaseLayer,
    Equipment
}
