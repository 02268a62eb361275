/// <summary>
/// Rarity from lowest to highest.
/// </summary>
public enum Rarity
{
    Common,
    Good,
    Rare,
    Epic,
    Legendary,
    Artifact
}
