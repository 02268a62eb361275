/// <summary>
/// Six item types, Equipment first, then Gem, Material, Coin, Food, Recipe.
/// </summary>
public enum ItemType
{
    Equipment,
    Gem,
    Material,
    Coin,
    Food,
    Recipe
}
