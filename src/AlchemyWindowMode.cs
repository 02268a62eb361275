/// <summary>
/// Alchemy window modes: Learn, the zero default, and Craft.
/// </summary>
public enum AlchemyWindowMode
{
    Learn,
    Craft
}
