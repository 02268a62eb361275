/// <summary>
/// Recipe types; Alchemy is the only value, so every default is Alchemy.
/// </summary>
public enum RecipeType
{
    Alchemy
}
